/*
 * Sends camera zoom and offset overrides from the child CameraZone objects to the scene's
 * CharacterCameraController. Each time a zone raises CameraStay, its ZoomLevel and Offset are
 * copied onto the camera.
 */
using Assets.Scripts.Controllers.Camera;
using Assets.Scripts.Models.Level.CameraZone;
using UnityEngine;

namespace Assets.Scripts.Controllers.Level.CameraZone
{
    public class CameraZoneController : MonoBehaviour
    {
        #region Private Variables

        private CharacterCameraController _camera;
        #endregion

        #region Reference of Unity Components
        
        private CharacterCameraController Camera
        {
            get {
                // Unity's null check also catches a destroyed camera, so the search runs again
                // whenever the cached one is gone.
                if (!_camera)
                {
                    _camera = FindObjectOfType<CharacterCameraController>();
                }
                return _camera;
            }
        }
        #endregion

        #region Unity Functions
        
        private void Start()
        {
            // Only zones that are children when Start runs are hooked; zones added later get no
            // handler.
            foreach (var cameraZone in GetComponentsInChildren<Models.Level.CameraZone.CameraZone>())
            {
                // The copy gives each lambda its own zone rather than a shared loop variable.
                var zone = cameraZone;
                cameraZone.CameraStay += () =>
                {
                    // If no camera is found, the stay event does nothing.
                    if (Camera) {
                        Camera.CameraZoomOverride = zone.ZoomLevel;
                        Camera.CameraOffsetOverride = zone.Offset;
                    }
                };
            }
        }
        #endregion
    }
}
