/*
 * Two-step confirmation popup for wiping user progress. The first press on the reset button
 * switches the trash animation and swaps the warning for an extra-check text. The second press
 * resets progress with the level pins hidden during the reset, then closes the board and hides
 * this popup once its exit animation completes. When the board opens, the trash plays its looping
 * animation, and closing through the board's own button hides the popup. Each enable restores the
 * first-step warning.
 */
using Assets.Scripts.Controllers.UI.Common.Board;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI.Popup.ResetProgress
{
    public class ResetProgressPopupController : MonoBehaviour
    {
        public TextMeshProUGUI TextWarning;
        public global::Spine.Unity.SkeletonGraphic TrashSkeletonGraphic;
        public BoardController BoardController;
        public Transform Container;

        private Luca _luca;
        private bool _lastChance;
        /// <summary>
        /// False until the first reset press. Both flags are cleared on each enable, so closing and
        /// reopening restarts the confirmation.
        /// </summary>
        private bool _isActive;

        private readonly string _trashAnimation = "cop_animation";
        private readonly string _trashLoopAnimation = "cop_animation_loop";

        #region Unity Methods
        private void Awake()
        {
            _luca = Luca.Instance;
        }

        private void OnEnable()
        {
            ResetVariables();
            RegisterEvents();
        }

        private void OnDisable()
        {
            UnregisterEvents();
        }
        #endregion

        #region Methods
        private void ResetVariables()
        {
            _isActive = false;
            _lastChance = false;

            // Resetting the text on enable undoes the extra-check wording left from a previous
            // opening.
            TextWarning.text = ScriptLocalization.Game_Reset_Progress;

            Container.gameObject.SetActive(true);
        }

        public void Show()
        {
            if (_isActive)
            {
                return;
            }

            gameObject.SetActive(true);
            _isActive = true;

            BoardController.Show(true);
        }
        #endregion

        #region Events
        public void OnResetUserProgressButtonClicked()
        {
            if (!_lastChance)
            {
                _lastChance = true;

                // Replaces the idle loop that started when the board opened.
                TrashSkeletonGraphic.AnimationState.SetAnimation(0, _trashAnimation, true);
                TextWarning.text = ScriptLocalization.Game_Reset_Progress_ExtraCheck;
            }
            else
            {
                // The pins are turned off around ResetUserProgress and back on afterwards, so they
                // reactivate only once progress has been cleared.
                _luca.MainMenuController.LevelPinsTransform.gameObject.SetActive(false);
                _luca.ResetUserProgress();
                _luca.MainMenuController.LevelPinsTransform.gameObject.SetActive(true);

                // Passing Hide defers deactivation until the exit animation completes. BoardClosed
                // is not raised on this path.
                BoardController.Hide(Hide);
            }
        }

        public void Hide()
        {
            Container.gameObject.SetActive(false);
            gameObject.SetActive(false);
            _isActive = false;
        }

        private void RegisterEvents()
        {
            BoardController.BoardOpened += BoardController_BoardOpened;
            BoardController.BoardClosed += BoardController_BoardClosed;
        }

        private void UnregisterEvents()
        {
            BoardController.BoardOpened -= BoardController_BoardOpened;
            BoardController.BoardClosed -= BoardController_BoardClosed;
        }

        private void BoardController_BoardOpened()
        {
            // Starts the idle trash loop whenever the board opens.
            TrashSkeletonGraphic.AnimationState.SetAnimation(0, _trashLoopAnimation, true);
        }

        private void BoardController_BoardClosed()
        {
            Hide();
        }
        #endregion
    }
}
