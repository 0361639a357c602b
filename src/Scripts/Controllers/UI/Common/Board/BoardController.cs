/*
 * Drives an animated board panel. Show activates it, plays the entry animation and then a looping
 * idle on track 0, plays an open sound and raises BoardOpened. Hide plays the exit animation and
 * deactivates the board either at once or, when given a callback, only after that animation
 * completes. The close button routes through Hide with FireBoardClosed, so BoardClosed is raised
 * only after the exit animation ends. _isActive guards against a second Show and is cleared on
 * each enable.
 */
using Assets.Scripts.Controllers.Audio;
using Spine.Unity;
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI.Common.Board
{
    public class BoardController : MonoBehaviour
    {
        public Transform CloseButton;
        [SpineAnimation]
        public string EntryAnimation;
        [SpineAnimation]
        public string ExitAnimation;
        [SpineAnimation]
        public string LoopAnimation;

        private global::Spine.Unity.SkeletonGraphic _animator;
        /// <summary>
        /// True from Show until Hide deactivates the object; cleared again in OnEnable.
        /// </summary>
        private bool _isActive;

        #region Events
        public event Action BoardOpened;
        public event Action BoardClosed;
        #endregion

        #region Unity Methods
        private void Awake()
        {
            _animator = GetComponentInChildren<global::Spine.Unity.SkeletonGraphic>();
        }

        private void OnEnable()
        {
            ResetVariables();
        }
        #endregion

        #region Methods
        private void ResetVariables()
        {
            _isActive = false;
        }

        public void SetCloseButtonVisibility(bool isVisible)
        {
            CloseButton.gameObject.SetActive(isVisible);
        }

        public void Show(bool isCloseButtonVisible = true)
        {
            // Repeated calls while shown return here, so the entry animation and the sound don't
            // replay.
            if (_isActive)
            {
                return;
            }

            SetCloseButtonVisibility(isCloseButtonVisible);

            gameObject.SetActive(true);
            _isActive = true;

            _animator.AnimationState.SetAnimation(0, EntryAnimation, false);
            // Queued with zero delay, so the loop starts as soon as the entry animation ends.
            _animator.AnimationState.AddAnimation(0, LoopAnimation, true, 0f);

            LucaAudioController.Instance.PlayPauseMenuOpenEffect();
            FireBoardOpened();
        }

        public void Hide(Action actionToInvoke = null)
        {
            var track = _animator.AnimationState.SetAnimation(0, ExitAnimation, false);

            // Without a callback the object is deactivated immediately and the exit animation is
            // not seen. With a callback, deactivation waits for the track's Complete event.
            if (actionToInvoke != null)
            {
                track.Complete += (fl) =>
                {
                    gameObject.SetActive(false);
                    _isActive = false;
                    actionToInvoke();
                };
            }
            else
            {
                gameObject.SetActive(false);
                _isActive = false;
            }
        }
        #endregion

        #region Events
        public void OnCloseButtonClicked()
        {
            LucaAudioController.Instance.PlayGeneralButtonClickEffect();

            Hide(FireBoardClosed);
        }
        #endregion

        #region Private Methods
        private void FireBoardOpened()
        {
            if (BoardOpened != null)
            {
                BoardOpened();
            }
        }

        private void FireBoardClosed()
        {
            if (BoardClosed != null)
            {
                BoardClosed();
            }
        }
        #endregion
    }
}
