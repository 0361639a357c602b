/*
 * Exposes player 0 from the Rewired input system through a static Instance so other code can read
 * input.
 */
using Rewired;
using UnityEngine;

namespace Assets.Scripts.Controllers.Input
{
    public class InputController : MonoBehaviour
    {
        #region Public Variables

        public static InputController Instance;
        
        [HideInInspector] public Player PlayerInput;
        #endregion
        
        #region Unity Functions
        
        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // If ReInput is not ready during Start, PlayerInput stays null, and nothing in this
            // class tries again.
            PlayerInput = GetRewiredPlayer(0);
        }
        #endregion
        
        #region Custom Functions
        
        private Player GetRewiredPlayer(int gamePlayerId)
        {
            return !ReInput.isReady ? null : ReInput.players.GetPlayer(gamePlayerId);
        }
        #endregion
    }
}
