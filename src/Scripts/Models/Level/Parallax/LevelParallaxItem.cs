/*
 * A parallax layer that registers with the LevelParallaxController above it on Awake, and
 * registers or unregisters again whenever it is switched on or off. It remembers its world
 * position from Start so it can be reset. Each ParallaxItem call moves it part of the way toward a
 * target that is offset from its current position by a scaled and signed target vector.
 */
using Assets.Scripts.Controllers.Level.Parallax;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Models.Level.Parallax
{
    public class LevelParallaxItem : MonoBehaviour
    {
        [Space(10)] public HorizontalRotation HorizontalRotation;
        [Space(10)] [Range(0, 100)] public float ParallaxSpeed;
        [Space(10)] [Header("Please Give Values Between 0-1. This works like normalized Vector!")] public Vector2 ParallaxMultiplier;

        private LevelParallaxController _levelParallaxController;
        private Vector3 _initialPos;

        const float _parallaxMaxSpeed = 100f;
        const float _parallaxLerpMultiplier = 0.01f;

        private void Awake()
        {
            _levelParallaxController = GetComponentInParent<LevelParallaxController>();
            _levelParallaxController.RegisterLevelParallaxItem(this);
        }

        private void Start()
        {
            _initialPos = transform.position;
        }

        public void SetParallaxItemStatus(bool isActive)
        {
            gameObject.SetActive(isActive);

            // I-think parallax object is used first time when game is loaded. At this time parallax object equals null is true.
            // Then registerParallaxItem will not trigger.
            if (!_levelParallaxController)
                return;

            if (isActive)
                _levelParallaxController.RegisterLevelParallaxItem(this);
            else
                _levelParallaxController.UnregisterLevelParallaxItem(this);
        }

        public void ResetParallaxVariables()
        {
            // Returns the layer to the position captured in Start.
            transform.position = _initialPos;
        }

        public void ParallaxItem(Vector2 targetPos, float parallaxSpeedMultiplier = 1)
        {
            // The integer value of HorizontalRotation multiplies the whole offset, so the enum's
            // value sets both its direction and its scale.
            var cameraSpeedDirection = (int)HorizontalRotation;
            // The target is the current position plus the input scaled per axis. For example,
            // input (2, 1) with multiplier (0.5, 0) and a direction of 1 gives an offset of (1,
            // 0).
            var targetPos2 = (Vector2)transform.position +
                             cameraSpeedDirection * new Vector2(targetPos.x * ParallaxMultiplier.x,
                                 targetPos.y * ParallaxMultiplier.y);
            // A higher ParallaxSpeed makes the layer follow more slowly. With speed 40 and a
            // multiplier of 1, t is 0.6; speed 100 gives 0, so the layer never moves, and speed 0
            // gives 1, so it snaps to the target. Lerp clamps t to the range 0 to 1.
            var lerpSpeed = (_parallaxMaxSpeed - ParallaxSpeed) * parallaxSpeedMultiplier * _parallaxLerpMultiplier;
            // Assigning the Vector2 result to the position sets z to 0.
            transform.position = Vector2.Lerp(transform.position, targetPos2, lerpSpeed);
        }
    }
}
