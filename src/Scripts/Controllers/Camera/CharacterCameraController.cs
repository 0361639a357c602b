using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Level;
using UnityEngine;

namespace Assets.Scripts.Controllers.Camera
{
    /// <summary>
    /// Eases the game camera toward the target character plus the level offsets, or a camera zone's
    /// offset and zoom while the zone keeps setting them, and keeps the view between the lower and
    /// upper camera bounds.
    /// </summary>
    public class CharacterCameraController : MonoBehaviour
    {
        private const float FollowSmoothness = 5f;
        private const float ZoomSmoothness = 2f;

        private UnityEngine.Camera _camera;
        private float _defaultOrthographicSize;
        private float _depth;

        private float? _cameraZoomOverride;
        private int _cameraZoomOverrideFrame;
        private Vector2? _cameraOffsetOverride;
        private int _cameraOffsetOverrideFrame;

        #region Properties

        public BaseCharacterBehaviour TargetCharacter { get; set; }

        public CameraBounds LowerBounds { get; set; }

        public CameraBounds UpperBounds { get; set; }

        public float HorizontalOffset { get; set; }

        public float VerticalOffset { get; set; }

        /// <summary>
        /// Holds only while set during this frame or the previous one; a zone sets it every frame
        /// from its Update, and the camera may update before or after the zone.
        /// </summary>
        public float? CameraZoomOverride
        {
            get => Time.frameCount - _cameraZoomOverrideFrame <= 1 ? _cameraZoomOverride : null;
            set
            {
                _cameraZoomOverride = value;
                _cameraZoomOverrideFrame = Time.frameCount;
            }
        }

        /// <summary>
        /// Replaces the level offsets; lapses like CameraZoomOverride.
        /// </summary>
        public Vector2? CameraOffsetOverride
        {
            get => Time.frameCount - _cameraOffsetOverrideFrame <= 1 ? _cameraOffsetOverride : null;
            set
            {
                _cameraOffsetOverride = value;
                _cameraOffsetOverrideFrame = Time.frameCount;
            }
        }

        #endregion

        private void Awake()
        {
            _camera = GetComponent<UnityEngine.Camera>();
            _defaultOrthographicSize = _camera.orthographicSize;
            // Kept from the start, because callers may write a 2D position with z 0.
            _depth = transform.position.z;
        }

        private void Update()
        {
            if (!TargetCharacter)
            {
                return;
            }

            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, CameraZoomOverride ?? _defaultOrthographicSize, ZoomSmoothness * Time.deltaTime);

            var position = Vector2.Lerp(transform.position, GetTargetPosition(TargetCharacter.transform.position), FollowSmoothness * Time.deltaTime);
            SetPosition(position);
        }

        /// <summary>
        /// Puts the camera where it rests for a character at the given position, with no easing.
        /// </summary>
        public void MoveCameraSharp(Vector2 position)
        {
            SetPosition(GetTargetPosition(position));
        }

        private Vector2 GetTargetPosition(Vector2 characterPosition)
        {
            return characterPosition + (CameraOffsetOverride ?? new Vector2(HorizontalOffset, VerticalOffset));
        }

        /// <summary>
        /// Keeps the bottom of the view on or above the lower bound and its top on or below the
        /// upper bound at the camera's x; the lower bound wins when the gap is smaller than the view.
        /// </summary>
        private void SetPosition(Vector2 position)
        {
            var halfHeight = _camera.orthographicSize;
            if (UpperBounds != null)
            {
                position.y = Mathf.Min(position.y, UpperBounds.GetY(position.x) - halfHeight);
            }

            if (LowerBounds != null)
            {
                position.y = Mathf.Max(position.y, LowerBounds.GetY(position.x) + halfHeight);
            }

            transform.position = new Vector3(position.x, position.y, _depth);
        }
    }
}
