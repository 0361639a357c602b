using Assets.Scripts.Behaviours.Characters;
using UnityEngine;

namespace Assets.Scripts.Models.Level.CameraZone
{
    /// <summary>
    /// A trigger that raises CameraStay every frame while the current character is inside it.
    /// </summary>
    public class CameraZone : MonoBehaviour
    {
        public float ZoomLevel;

        public Vector2 Offset;

        private Collider2D _character;

        public event System.Action CameraStay;

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only the current player character counts, not the ghost or other bodies.
            if (other.GetComponent<BaseCharacterBehaviour>() == Luca.Instance.GameController.CurrentCharacterBehaviour)
                _character = other;
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other == _character)
                _character = null;
        }

        private void Update()
        {
            if (_character)
            {
                FireCameraStay();
            }
        }

        private void FireCameraStay()
        {
            CameraStay?.Invoke();
        }
    }
}
