/*
 * Plays a full-screen transition video and fires three optional callbacks at its start, its
 * halfway point and its end. PrepareForInitial must run first, because it derives the timings from
 * the clip length and prepares the player. ActivateTransition stores the callbacks, shows the
 * blocker and this object, and schedules the three fire points. The player's prepare-completed
 * event then shows the video texture and starts playback, and its started event plays a sound.
 * After the final callback the view hides itself, and OnDisable stops the video, frees its texture
 * and prepares again for the next run.
 */
using System;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Assets.Scripts.Models.Common
{
    public class View_Common_Transition : MonoBehaviour
    {
        public VideoPlayer TransitionVideoPlayer;
        public RawImage TransitionTargetImage;
        public Transform BackgroundBlockerTransform;

        /// <summary>
        /// Held only between ActivateTransition and DeactivateTransition, which clears them.
        /// </summary>
        private Action _actionToInvokeAtTransitionStart;
        private Action _actionToInvokeAtTransitionHalf;
        private Action _actionToInvokeAtTransitionComplete;

        private float _transitionVideoTotalSeconds;
        private float _transitionVideoHalfSeconds;

        /// <summary>
        /// Added to the clip length so the end callback fires a little later than the clip's own
        /// duration.
        /// </summary>
        private const float _videoSecondsExtraOffset = 0.5f;

        private void OnEnable()
        {
            // Events are wired only while the object is active, and the SetActive(true) in
            // ActivateTransition triggers this.
            RegisterEvents();
        }

        private void OnDisable()
        {
            UnregisterEvents();

            ResetVariables();
        }

        private void ResetVariables()
        {
            if (TransitionVideoPlayer.isPlaying)
            {
                TransitionVideoPlayer.Stop();
            }

            if (TransitionVideoPlayer.targetTexture)
            {
                // Releases the render texture's hardware resources between runs.
                TransitionVideoPlayer.targetTexture.Release();
            }

            TransitionTargetImage.enabled = false;
            TransitionVideoPlayer.enabled = false;

            // Prepares again so the player is ready for the next ActivateTransition.
            TransitionVideoPlayer.Prepare();
        }

        public void PrepareForInitial()
        {
            // A 2 s clip gives 2.5 s total and 1.25 s half. Without this call both stay 0, and the
            // half and end callbacks are scheduled with no delay.
            _transitionVideoTotalSeconds = (float)TransitionVideoPlayer.clip.length + _videoSecondsExtraOffset;
            _transitionVideoHalfSeconds = _transitionVideoTotalSeconds / 2;

            TransitionVideoPlayer.Prepare();
        }

        public void ActivateTransition([CanBeNull] Action actionToInvokeAtStart = null, [CanBeNull] Action actionToInvokeAtHalf = null, [CanBeNull] Action actionToInvokeAtComplete = null)
        {
            _actionToInvokeAtTransitionStart = actionToInvokeAtStart;
            _actionToInvokeAtTransitionHalf = actionToInvokeAtHalf;
            _actionToInvokeAtTransitionComplete = actionToInvokeAtComplete;

            BackgroundBlockerTransform.gameObject.SetActive(true);

            gameObject.SetActive(true);

            TransitionVideoPlayer.enabled = true;

            // The start callback goes through DoAfterFixedUpdate. The half and end callbacks are
            // timed from this call, not from when playback begins.
            CoroutineController.DoAfterFixedUpdate(FireTransitionStarted); //Onun içinde yapılan şeyler başlar
            CoroutineController.DoAfterGivenTime(_transitionVideoHalfSeconds, FireTransitionAtHalf); //Onun içinde yapılan şeyler
            CoroutineController.DoAfterGivenTime(_transitionVideoTotalSeconds, FireTransitionCompleted); //Onun içinde yapılan şeyler Biter.
        }

        public void DeactivateTransition()
        {
            _actionToInvokeAtTransitionStart = null;
            _actionToInvokeAtTransitionHalf = null;
            _actionToInvokeAtTransitionComplete = null;

            BackgroundBlockerTransform.gameObject.SetActive(false);

            gameObject.SetActive(false);
        }

        private void RegisterEvents()
        {
            TransitionVideoPlayer.prepareCompleted += OnVideoPlayerPrepareCompleted;
            TransitionVideoPlayer.started += OnVideoPlayerStarted;
            TransitionVideoPlayer.loopPointReached += OnVideoPlayerLoopPointReached;
        }

        private void UnregisterEvents()
        {
            TransitionVideoPlayer.prepareCompleted -= OnVideoPlayerPrepareCompleted;
            TransitionVideoPlayer.started -= OnVideoPlayerStarted;
            TransitionVideoPlayer.loopPointReached -= OnVideoPlayerLoopPointReached;
        }

        private void OnVideoPlayerPrepareCompleted(VideoPlayer source)
        {
            // Reacts only to its own player.
            if (source != TransitionVideoPlayer) return;

            // The image shows the player's texture only once preparation is done, and then
            // playback starts.
            TransitionTargetImage.texture = TransitionVideoPlayer.texture;
            TransitionTargetImage.enabled = true;

            TransitionVideoPlayer.Play();
        }

        private void OnVideoPlayerStarted(VideoPlayer source)
        {
            if (source != TransitionVideoPlayer) return;

            LucaAudioController.Instance.PlayTransitionEffect();
        }

        private void OnVideoPlayerLoopPointReached(VideoPlayer source)
        {
            if (source != TransitionVideoPlayer) return;
        }

        public void FireTransitionStarted()
        {
            _actionToInvokeAtTransitionStart?.Invoke();
        }

        public void FireTransitionAtHalf()
        {
            _actionToInvokeAtTransitionHalf?.Invoke();
        }

        public void FireTransitionCompleted()
        {
            // The end callback runs while the view is still active. Hiding the view afterwards
            // triggers OnDisable's reset.
            _actionToInvokeAtTransitionComplete?.Invoke();
            DeactivateTransition();
        }
    }
}
