/*
 * Information popup for the game and the studio. Show opens the shared board with its close
 * button, and closing the board hides the popup through a BoardClosed handler registered while
 * enabled. The remaining public handlers are wired to buttons and each opens one fixed external
 * page through Application.OpenURL. _isActive prevents a second Show until Hide or the next
 * enable.
 */
using Assets.Scripts.Controllers.UI.Common.Board;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI.Popup.Info
{
    public class InfoPopupController : MonoBehaviour
    {
        public TextMeshProUGUI TextGameInfo;
        public TextMeshProUGUI TextCompanyInfo;
        public BoardController BoardController;
        public Transform Container;

        private Luca _luca;
        private bool _isActive;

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

            // Restores the container that Hide turns off, so reopening shows its content.
            Container.gameObject.SetActive(true);
        }

        /// <summary>
        /// Show Info menu
        /// </summary>
        public void Show()
        {
            // Calls made while the popup is already shown are ignored.
            if (_isActive)
            {
                return;
            }

            gameObject.SetActive(true);
            _isActive = true;

            BoardController.Show(true);
        }

        /// <summary>
        /// Hide Info menu
        /// </summary>
        public void Hide()
        {
            // The container goes off first, then the object; the object going inactive runs
            // OnDisable, which removes the board handler.
            Container.gameObject.SetActive(false);
            gameObject.SetActive(false);
            _isActive = false;
        }
        #endregion

        #region Events
        /// <summary>
        /// The game-page handlers come first and the studio-page handlers follow. Each one only
        /// calls OpenURL and leaves the popup's state as it is.
        /// </summary>
        public void Game_OnFacebookButtonPressed()
        {
            Application.OpenURL("https://www.facebook.com/examplegamepage");
        }

        public void Game_OnInstagramButtonPressed()
        {
            Application.OpenURL("https://www.instagram.com/examplegamepage");
        }

        public void Game_OnTwitterButtonPressed()
        {
            Application.OpenURL("https://www.twitter.com/examplegamepage");
        }

        public void Game_OnWebsiteButtonPressed()
        {
            Application.OpenURL("https://www.game.example");
        }

        public void Company_OnFacebookButtonPressed()
        {
            Application.OpenURL("https://www.facebook.com/examplestudio");
        }

        public void Company_OnInstagramButtonPressed()
        {
            Application.OpenURL("https://www.instagram.com/examplestudio");
        }

        public void Company_OnTwitterButtonPressed()
        {
            Application.OpenURL("https://www.twitter.com/examplestudio");
        }

        public void Company_OnYoutubeButtonPressed()
        {
            Application.OpenURL("https://www.youtube.com/examplestudio");
        }

        public void Company_OnWebsiteButtonPressed()
        {
            Application.OpenURL("https://www.studio.example");
        }

        /// <summary>
        /// The legal-page handlers follow the same pattern: no state change, just OpenURL.
        /// </summary>
        public void OnPrivacyPolicyButtonPressed()
        {
            Application.OpenURL("http://studio.example/privacy-policy");
        }

        public void OnTermsOfServiceButtonPressed()
        {
            Application.OpenURL("http://studio.example/user-agreement");
        }

        /// <summary>
        /// Paired with UnregisterEvents through OnEnable and OnDisable, so the handler is attached
        /// once for each enabled period.
        /// </summary>
        private void RegisterEvents()
        {
            BoardController.BoardClosed += BoardController_BoardClosed;
        }

        private void UnregisterEvents()
        {
            BoardController.BoardClosed -= BoardController_BoardClosed;
        }

        /// <summary>
        /// Reached when the board's close button has finished its exit animation.
        /// </summary>
        private void BoardController_BoardClosed()
        {
            Hide();
        }
        #endregion
    }
}
