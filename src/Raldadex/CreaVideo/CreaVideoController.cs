/*
 * Shows videos one at a time on a canvas by handing PlayVideoArgs to a CreaVideoPlayer and
 * reacting to its static events. Requests either join a queue (PlayFromQueue) or replace the queue
 * and stop the current video (PlayImmediate). That stop raises a loop-point event with isStopped
 * true, which advances to the next queued item, just as a natural end or an error does. A run
 * starts by showing the canvas and subscribing to the events, and ends when the queue is empty by
 * hiding the UI and unsubscribing. _playVideoInProgress marks a run, so the events are subscribed
 * once per run.
 */
using System;
using System.Collections.Generic;
using Assets.Raldadex.CreaVideo.Args;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Raldadex.CreaVideo
{
  public class CreaVideoController : MonoBehaviour
  {
    [Header("Reference Variables")] public CreaVideoPlayer CreaVideoPlayer;
    public Canvas VideoPlayerCanvas;
    public Transform BackgroundBlockerTransform;

    [HideInInspector]
    public bool IsClosable, IsPausable;

    [HideInInspector]
    public Button CloseButton, PauseButton;

    [HideInInspector]
    public Sprite PauseSprite, ResumeSprite;

    /// <summary>
    /// Set in Awake, so it holds whichever controller woke last.
    /// </summary>
    public static CreaVideoController Instance { get; set; }

    private Queue<PlayVideoArgs> _playVideoQueue;
    private PlayVideoArgs _currentPlayingVideo;
    private bool _playVideoInProgress;

    private void Awake()
    {
      Instance = this;
    }

    private void OnEnable()
    {
      ResetVariables();
    }

    private void ResetVariables()
    {
      _currentPlayingVideo = null;
      // Re-enabling drops any queued requests and any run left in progress, with its handlers.
      _playVideoQueue = new Queue<PlayVideoArgs>();
      _playVideoInProgress = false;
      UnregisterEvents();
    }

    private void SetUIObjectsVisibility(bool isVisible)
    {
      VideoPlayerCanvas.gameObject.SetActive(isVisible);
    }

    private void SetBackgroundBlockerVisibility(bool isVisible)
    {
      BackgroundBlockerTransform.gameObject.SetActive(isVisible);
    }

    private void SetButtonsVisibility(bool isVisible)
    {
      if (IsClosable)
      {
        // Reads the current video's flags, so Prepare must have run first.
        CloseButton.gameObject.SetActive(isVisible && _currentPlayingVideo.VideoArgs.ShowCloseButton);
      }

      if (IsPausable)
      {
        PauseButton.gameObject.SetActive(isVisible && _currentPlayingVideo.VideoArgs.ShowPauseButton);
        // Resets the icon to the pause sprite, so each new video starts showing pause whatever the
        // last one ended on.
        PauseButton.GetComponent<Image>().sprite = PauseSprite;
      }
    }

    private void Prepare(PlayVideoArgs playVideoArg)
    {
      _currentPlayingVideo = playVideoArg;
      CreaVideoPlayer.PrepareVideoPlayer(playVideoArg.VideoArgs, playVideoArg.AudioArgs);
    }

    public void PlayImmediate(PlayVideoArgs playVideoArg)
    {
      if (_playVideoInProgress)
      {
        // Example: with A playing and B and C queued, PlayImmediate(D) leaves only D queued;
        // stopping A raises the stopped event, whose handler dequeues and prepares D.
        _playVideoQueue.Clear();
        _playVideoQueue.Enqueue(playVideoArg);
        StopVideoPlayer();
      }
      else
      {
        _playVideoInProgress = true;

        SetBackgroundBlockerVisibility(playVideoArg.VideoArgs.ShowBackgroundBlocker);
        SetUIObjectsVisibility(true);

        RegisterEvents();
        Prepare(playVideoArg);
      }
    }

    public void PlayFromQueue(PlayVideoArgs playVideoArg)
    {
      _playVideoQueue.Enqueue(playVideoArg);
      if (_playVideoInProgress) return;

      _playVideoInProgress = true;

      // Blocker visibility comes from the request that starts the run; videos queued later keep
      // that setting.
      SetBackgroundBlockerVisibility(playVideoArg.VideoArgs.ShowBackgroundBlocker);
      SetUIObjectsVisibility(true);

      RegisterEvents();
      ProcessVideoQueue();
    }

    private void ProcessVideoQueue()
    {
      // An empty queue ends the run.
      if (_playVideoQueue.Count <= 0)
      {
        _playVideoInProgress = false;
        _currentPlayingVideo = null;

        SetBackgroundBlockerVisibility(false);
        SetUIObjectsVisibility(false);

        UnregisterEvents();
        return;
      }

      Prepare(_playVideoQueue.Dequeue());
    }

    public void PauseResumeVideoPlayer()
    {
      if (CreaVideoPlayer.IsPlaying())
      {
        PauseButton.GetComponent<Image>().sprite = ResumeSprite;
        CreaVideoPlayer.PauseVideoPlayer();
      }
      else
      {
        PauseButton.GetComponent<Image>().sprite = PauseSprite;
        CreaVideoPlayer.ResumeVideoPlayer();
      }
    }

    public void StopVideoPlayer()
    {
      CreaVideoPlayer.StopVideoPlayer();
    }

    private void RegisterEvents()
    {
      CreaVideo.CreaVideoPlayer.VideoPlayerErrorReceived += OnVideoPlayerErrorReceived;
      CreaVideo.CreaVideoPlayer.VideoPlayerPrepareCompleted += OnVideoPlayerPrepareCompleted;
      CreaVideo.CreaVideoPlayer.VideoPlayerStarted += OnVideoPlayerStarted;
      CreaVideo.CreaVideoPlayer.VideoPlayerLoopPointReached += OnVideoPlayerLoopPointReached;
    }

    private void UnregisterEvents()
    {
      CreaVideo.CreaVideoPlayer.VideoPlayerErrorReceived -= OnVideoPlayerErrorReceived;
      CreaVideo.CreaVideoPlayer.VideoPlayerPrepareCompleted -= OnVideoPlayerPrepareCompleted;
      CreaVideo.CreaVideoPlayer.VideoPlayerStarted -= OnVideoPlayerStarted;
      CreaVideo.CreaVideoPlayer.VideoPlayerLoopPointReached -= OnVideoPlayerLoopPointReached;
    }

    private void OnVideoPlayerErrorReceived(string message)
    {
      ProcessVideoQueue();
    }

    private void OnVideoPlayerPrepareCompleted()
    {
      SetButtonsVisibility(true);
    }

    private void OnVideoPlayerStarted()
    {
    }

    private void OnVideoPlayerLoopPointReached(bool isStopped)
    {
      // A looping video reports false at each loop and keeps playing, so the queue advances only
      // on a real stop.
      if (!isStopped) return;

      SetButtonsVisibility(false);
      ProcessVideoQueue();
    }
  }
}
