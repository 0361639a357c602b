/*
 * Wraps a Unity VideoPlayer on the same GameObject: it configures the player from args, draws its
 * texture into a RawImage and routes audio to an optional AudioSource. PrepareVideoPlayer resets
 * the previous video, applies the settings and starts an asynchronous prepare. The
 * prepare-completed callback plays at once when PlayImmediateWhenReady is set. The VideoPlayer's
 * own events are re-raised as static events, so listeners need no reference to an instance. An
 * error, a stop, or the end of a single-play video each tear the player down before the matching
 * event is raised.
 */
using System;
using Assets.Raldadex.CreaVideo.Args;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Assets.Raldadex.CreaVideo
{
  [RequireComponent(typeof(VideoPlayer))]
  public class CreaVideoPlayer : MonoBehaviour
  {
    [Header("Video Player References")] public RawImage TargetImage;
    public AudioSource TargetAudioSource;

    private VideoPlayer _videoPlayer;
    private bool _playImmediateWhenReady;
    private bool _isLoop;

    /// <summary>
    /// Static, so subscribers hear these events from every CreaVideoPlayer instance.
    /// </summary>
    public static event Action VideoPlayerPrepareCompleted;
    public static event Action<string> VideoPlayerErrorReceived;
    public static event Action VideoPlayerStarted;
    public static event Action<bool> VideoPlayerLoopPointReached;

    private void Awake()
    {
      _videoPlayer = GetComponent<VideoPlayer>();
    }

    private void ResetVariables()
    {
      _playImmediateWhenReady = false;
      _isLoop = false;

      // The video player and audio source stay disabled until the next prepare turns them back on.
      if (_videoPlayer.isPlaying) _videoPlayer.Stop();
      if (_videoPlayer.targetTexture) _videoPlayer.targetTexture.Release();

      if (TargetAudioSource)
      {
        if (TargetAudioSource.isPlaying) TargetAudioSource.Stop();
        TargetAudioSource.enabled = false;
      }

      TargetImage.enabled = false;
      _videoPlayer.enabled = false;
    }

    public void PrepareVideoPlayer(BaseVideoArgs videoArgs, BaseAudioArgs audioArgs)
    {
      ResetVariables();

      // A looping or still-preparing video keeps its handlers, so they are removed before they
      // are added again.
      UnregisterEvents();
      RegisterEvents();
      _playImmediateWhenReady = videoArgs.PlayImmediateWhenReady;
      _isLoop = videoArgs.IsLoop;

      _videoPlayer.playOnAwake = false;

      _videoPlayer.renderMode = videoArgs.VideoRenderMode;
      _videoPlayer.aspectRatio = videoArgs.VideoAspectRatio;

      TargetImage.rectTransform.sizeDelta = videoArgs.VideoSize;

      _videoPlayer.isLooping = videoArgs.IsLoop;
      _videoPlayer.targetCameraAlpha = videoArgs.VideoAlpha;
      _videoPlayer.playbackSpeed = videoArgs.PlaybackSpeed;

      // Clip args set the clip; any other video args are cast to VideoUrlArgs, and a type that is
      // neither throws InvalidCastException.
      if (videoArgs is VideoClipArgs)
      {
        var videoClipArgs = (VideoClipArgs) videoArgs;
        _videoPlayer.clip = videoClipArgs.VideoClip;
      }
      else
      {
        var videoUrlArgs = (VideoUrlArgs) videoArgs;
        _videoPlayer.url = videoUrlArgs.VideoUrl;
      }

      // Without a TargetAudioSource, audio output is switched off whatever audioArgs asks for.
      if (TargetAudioSource)
      {
        TargetAudioSource.playOnAwake = false;

        _videoPlayer.audioOutputMode = audioArgs.VideoAudioOutputMode;

        if (audioArgs.VideoAudioOutputMode == VideoAudioOutputMode.AudioSource)
        {
          TargetAudioSource.enabled = true;
          _videoPlayer.SetTargetAudioSource(0, TargetAudioSource);

          // In AudioSource mode audioArgs must be an AudioSourceArgs for this cast; only track 0
          // is routed and muted or unmuted.
          var audioSourceArgs = (AudioSourceArgs) audioArgs;
          _videoPlayer.EnableAudioTrack(0, !audioSourceArgs.IsMute);
        }
      }
      else
      {
        _videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
      }

      _videoPlayer.enabled = true;
      // Prepare returns before loading ends; playback starts from the prepareCompleted handler or
      // a later PlayVideoPlayer call.
      _videoPlayer.Prepare();
    }

    public void PlayVideoPlayer()
    {
      if (_videoPlayer.isPlaying) return;

      // Binds the player's current texture to the RawImage at play time; a video that is already
      // playing returns early and is not rebound.
      TargetImage.texture = _videoPlayer.texture;
      TargetImage.enabled = true;

      _videoPlayer.Play();
    }

    public void StopVideoPlayer()
    {
      _videoPlayer.Stop();

      UnregisterEvents();
      ResetVariables();

      // Raising the loop-point event with true lets listeners treat a manual stop like the end of
      // a single-play video.
      FireVideoPlayerLoopPointReached(true);
    }

    public void PauseVideoPlayer()
    {
      _videoPlayer.Pause();
    }

    public void ResumeVideoPlayer()
    {
      _videoPlayer.Play();
    }

    public double GetCurrentVideoTime()
    {
      return _videoPlayer.time;
    }

    public bool IsPlaying()
    {
      return _videoPlayer.isPlaying;
    }

    private void RegisterEvents()
    {
      _videoPlayer.errorReceived += OnVideoPlayerErrorReceived;
      _videoPlayer.prepareCompleted += OnVideoPlayerPrepareCompleted;
      _videoPlayer.started += OnVideoPlayerStarted;
      _videoPlayer.loopPointReached += OnVideoPlayerLoopPointReached;
    }

    private void UnregisterEvents()
    {
      _videoPlayer.errorReceived -= OnVideoPlayerErrorReceived;
      _videoPlayer.prepareCompleted -= OnVideoPlayerPrepareCompleted;
      _videoPlayer.started -= OnVideoPlayerStarted;
      _videoPlayer.loopPointReached -= OnVideoPlayerLoopPointReached;
    }

    private void OnVideoPlayerErrorReceived(VideoPlayer source, string message)
    {
      // Each handler ignores events from other VideoPlayer instances.
      if (source != _videoPlayer) return;

      UnregisterEvents();
      ResetVariables();

      FireVideoPlayerErrorReceived(message);
    }

    private void OnVideoPlayerPrepareCompleted(VideoPlayer source)
    {
      if (source != _videoPlayer) return;

      // Play is requested before listeners hear of completion, so the controller shows its buttons
      // after playback has been asked to start.
      if (_playImmediateWhenReady) PlayVideoPlayer();

      FireVideoPlayerPrepareCompleted();
    }

    private void OnVideoPlayerStarted(VideoPlayer source)
    {
      if (source != _videoPlayer) return;

      FireVideoPlayerStarted();
    }

    private void OnVideoPlayerLoopPointReached(VideoPlayer source)
    {
      if (source != _videoPlayer) return;

      // A looping video keeps its handlers and keeps playing, so listeners are told it has not
      // stopped. A single-play video is torn down (which clears _isLoop) before listeners are told.
      if (!_isLoop)
      {
        UnregisterEvents();
        ResetVariables();
      }

      FireVideoPlayerLoopPointReached(!_isLoop);
    }

    private void FireVideoPlayerPrepareCompleted()
    {
      if (VideoPlayerPrepareCompleted != null) VideoPlayerPrepareCompleted();
    }

    private void FireVideoPlayerErrorReceived(string error)
    {
      if (VideoPlayerErrorReceived != null) VideoPlayerErrorReceived(error);
    }

    private void FireVideoPlayerStarted()
    {
      if (VideoPlayerStarted != null) VideoPlayerStarted();
    }

    private void FireVideoPlayerLoopPointReached(bool isStopped)
    {
      if (VideoPlayerLoopPointReached != null) VideoPlayerLoopPointReached(isStopped);
    }
  }
}
