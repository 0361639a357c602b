/*
 * Popup telling the player how many coins the current episode requires. Show fills a localized
 * format string and the bare number from the constants table, then opens the shared board. The
 * board's BoardClosed event, subscribed while this object is enabled, calls Hide. _isActive blocks
 * repeated Show calls until Hide or the next enable resets it.
 */
using Assets.Scripts.Controllers.UI.Common.Board;
using Assets.Scripts.Helpers.Constants;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI.Popup.CoinPopup
{
    public class RequireCoinPopupController : MonoBehaviour
    {
        public TextMeshProUGUI TextRequireCoinText;
        public TextMeshProUGUI TextRequireCoinAmountText;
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

            // Turns the container back on, because Hide switches it off, so the next showing is
            // visible.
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

            // The texts are built on each show from the episode current then.
            var requiredCoinAmount = LucaConstants.TotalCoinAmountToPassEpisodeDict[_luca.MainMenuController.CurrentEpisodeType];
            TextRequireCoinText.text = string.Format(ScriptLocalization.Game_CoinAmount_Requirement, requiredCoinAmount);
            TextRequireCoinAmountText.text = requiredCoinAmount.ToString();

            // Passing true keeps the board's close button, which is the path that raises
            // BoardClosed and hides this popup.
            BoardController.Show(true);
        }

        public void Hide()
        {
            // Hide deactivates this object, so OnDisable unsubscribes from the board until the
            // next enable.
            Container.gameObject.SetActive(false);
            gameObject.SetActive(false);
            _isActive = false;
        }
        #endregion

        #region Events
        private void RegisterEvents()
        {
            BoardController.BoardClosed += BoardController_BoardClosed;
        }

        private void UnregisterEvents()
        {
            BoardController.BoardClosed -= BoardController_BoardClosed;
        }

        private void BoardController_BoardClosed()
        {
            Hide();
        }
        #endregion
    }
}
