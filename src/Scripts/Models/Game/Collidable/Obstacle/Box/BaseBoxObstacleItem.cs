using Assets.Scripts.Controllers.Level.EnvironmentObjects;
using Assets.Scripts.Helpers.Common;
using UnityEngine;

namespace Assets.Scripts.Models.Game.Collidable.Obstacle.Box
{
    /// <summary>
    /// A pushable box. Its position and active state are recorded at each checkpoint and put back
    /// when the character respawns.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class BaseBoxObstacleItem : MonoBehaviour
    {
        #region Private Variables

        private EnvironmentObjectsController _environmentObjectsController;

        private Rigidbody2D _rigidbody;
        #endregion

        #region Unity Functions

        private void Awake()
        {
            _environmentObjectsController = GetComponentInParent<EnvironmentObjectsController>();
            _rigidbody = GetComponent<Rigidbody2D>();

            _environmentObjectsController.RegisterBoxItem(this);
        }
        #endregion

        #region Custom Functions

        public void RegisterToEnvironmentObjects()
        {
            _environmentObjectsController.RegisterBoxItem(this, transform.position, gameObject.activeSelf);
        }

        /// <summary>
        /// Puts the box back where it was at the last checkpoint, at rest, with its saved active
        /// state.
        /// </summary>
        public void ResetBoxItem(RegisterEnvObjArgs registerEnvObjArgs)
        {
            transform.position = registerEnvObjArgs.Position;
            _rigidbody.velocity = Vector2.zero;

            gameObject.SetActive(registerEnvObjArgs.IsActive);
        }
        #endregion
    }
}
