using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level.CheckPoint;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Models.Level.CheckPoint
{
    /// <summary>
    /// A checkpoint trigger of the level. Reaching it reports its id to the level's
    /// CheckPointController and switches it off until the level is prepared again.
    /// </summary>
    public class CheckPointItem : MonoBehaviour
    {
        #region Public Variables

        public int CheckpointId;

        public bool IsFinalCheckpoint;

        public int AbilityLockFlags;

        public Transform RespawnPoint;

        public HorizontalRotation CharacterHorizontalRotation;
        #endregion

        #region Private Variables

        private CheckPointController _checkPointController;

        private Collider2D _collider2D;

        private Renderer[] _renderers;
        #endregion

        #region Unity Functions

        private void Awake()
        {
            // The level's controller is not current yet while the level wakes, so the checkpoint
            // finds the controller it sits under.
            _checkPointController = GetComponentInParent<CheckPointController>();
            _collider2D = GetComponent<Collider2D>();
            _renderers = GetComponentsInChildren<Renderer>();

            _checkPointController.RegisterLevelPinItem(this);
        }

        private void OnTriggerEnter2D(Collider2D otherCollider2D)
        {
            if (GameController.CurrentGameState != GameStates.GameCycle)
                return;

            if (otherCollider2D.GetComponent<BaseCharacterBehaviour>() != Luca.Instance.GameController.CurrentCharacterBehaviour)
                return;

            _checkPointController.SetCheckPoint(CheckpointId);

            SetStatus(false);
        }
        #endregion

        #region Custom Functions

        public void SetStatus(bool isActive)
        {
            _collider2D.enabled = isActive;

            foreach (var checkPointRenderer in _renderers)
            {
                checkPointRenderer.enabled = isActive;
            }
        }
        #endregion
    }
}
