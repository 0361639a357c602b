/*
 * Opens and closes popup panels with scale animations and a background blocker. OpenPopUp first
 * closes any active popup and reopens from the close callback, then shows the blocker and scales
 * up the panel for the requested type. ClosePopUp hides the blocker and scales the panel down.
 * _popUpActive is the shared flag: it becomes true only when an open animation finishes and false
 * when closing starts. Only the general info and pause types map to a panel here; other types show
 * the blocker without animating anything.
 */
using System;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game.Settings;
using Assets.Scripts.Controllers.Information;
using Assets.Scripts.Controllers.UI.Popup.CoinPopup;
using Assets.Scripts.Controllers.UI.Popup.GameFinish;
using Assets.Scripts.Controllers.UI.Popup.Info;
using Assets.Scripts.Controllers.UI.Popup.ResetProgress;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Popup
{
    public class PopupController : MonoBehaviour
    {
        [HideInInspector]
        public PopUpTypes CurrentPopUpType;

        public Transform BackgroundObjects;
        public Button CloseButton;

        public InformationController InformationController;
        public PauseController PauseController;

        public InfoPopupController InfoPopupController;
        public ResetProgressPopupController ResetProgressPopupController;
        public GameFinishPopupController GameFinishPopupController;
        public RequireCoinPopupController RequireCoinPopupController;

        /// <summary>
        /// True only between the end of an open animation and the start of a close.
        /// </summary>
        private bool _popUpActive;

        private void Awake()
        {

        }

        public void OpenPopUp(PopUpTypes popUpType, bool showCloseButton = true, Action actionToInvoke = null)
        {
            if (_popUpActive)
            {
                // Chains the reopen after the current close animation with the same arguments; by
                // then _popUpActive is false, so this branch is not taken again.
                CloseCurrentPopUp(()
                    => OpenPopUp(popUpType, showCloseButton, actionToInvoke));
                return;
            }

            CurrentPopUpType = popUpType;
            var appropriateTransform = GetAppropriateTransform(popUpType);
            // The blocker is shown before the null check, so for a type without a panel it appears
            // while _popUpActive stays false, and a later ClosePopUp returns early.
            ShowBackgroundBlocker();

            if (appropriateTransform == null)
                return;

            ArcheAnimation.Scale(
                appropriateTransform.gameObject,
                Vector3.zero,
                Vector3.one,
                0.6f,
                LeanTweenType.easeOutBack,
                0f,
                AnimationTypes.Open,
                () =>
                {
                    CloseButton.gameObject.SetActive(showCloseButton);
                    // Set in the completion callback, so a second OpenPopUp during the 0.6 s
                    // animation skips the close branch and starts another open.
                    _popUpActive = true;
                    if (actionToInvoke != null)
                    {
                        actionToInvoke();
                    }
                });
        }

        public void ClosePopUp(PopUpTypes popUpType, Action actionToInvoke = null)
        {
            if (!_popUpActive)
                return;

            Transform appropriateTransform = GetAppropriateTransform(popUpType);
            // Also hidden before the null check; for a type without a panel the flag is not
            // cleared.
            HideBackgroundBlocker();

            if (appropriateTransform == null)
                return;

            CloseButton.gameObject.SetActive(false);
            _popUpActive = false;

            ArcheAnimation.Scale(
                appropriateTransform.gameObject,
                appropriateTransform.localScale,
                Vector3.zero,
                0.3f,
                LeanTweenType.easeInBack,
                0,
                AnimationTypes.Close,
                actionToInvoke);
        }

        public void CloseCurrentPopUp(Action actionToInvoke)
        {
            // Uses the type from the last OpenPopUp call.
            ClosePopUp(CurrentPopUpType, actionToInvoke);
        }

        public void CloseCurrentPopUp()
        {
            CloseCurrentPopUp(null);
        }

        private Transform GetAppropriateTransform(PopUpTypes popUpType)
        {
            Transform appropriateTransform = null;

            switch (popUpType)
            {
                case PopUpTypes.GeneralInfo:
                    appropriateTransform = InformationController.transform;
                    break;
                case PopUpTypes.Pause:
                    appropriateTransform = PauseController.transform;
                    break;
            }

            return appropriateTransform;
        }

        #region Button Events

        public void OnCloseButtonClicked()
        {
            CloseCurrentPopUp();
        }

        #endregion

        #region BackgroundBlocker

        public void ShowBackgroundBlocker()
        {
            // The blocker change is deferred until after the next fixed update.
            CoroutineController.DoAfterFixedUpdate(
                () =>
                {
                    BackgroundObjects.gameObject.SetActive(true);
                });
        }

        private void HideBackgroundBlocker()
        {
            CoroutineController.DoAfterFixedUpdate(
                () =>
                {
                    BackgroundObjects.gameObject.SetActive(false);
                });
        }

        #endregion
    }
}
