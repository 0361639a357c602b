/*
 * Popup shown when the game is finished. The title and description are localized in Awake, and
 * Show opens the board with its close button. Closing the board hides the popup through the
 * BoardClosed subscription made on enable. _isActive blocks a second Show until Hide or the next
 * enable.
 */
using Assets.Scripts.Controllers.UI.Common.Board;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Controllers.UI.Popup.GameFinish
{
    public class GameFinishPopupController : MonoBehaviour
    {
        public TextMeshProUGUI TextFinishGameTitle;
        public TextMeshProUGUI TextFinishGameDesc;
        public BoardController BoardController;
        public Transform Container;

        private Luca _luca;
        private bool _isActive;

        #region Unity Methods
        private void Awake()
        {
            _luca = Luca.Instance;

            // Filled once in Awake; nothing else here writes these texts.
            TextFinishGameTitle.text = ScriptLocalization.Game_Congratulations;
            TextFinishGameDesc.text = ScriptLocalization.Game_Finish_Desc;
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

            // The container is turned back on here because Hide switches it off.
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

        public void Hide()
        {
            // Deactivating the object triggers OnDisable, which removes the BoardClosed handler.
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
