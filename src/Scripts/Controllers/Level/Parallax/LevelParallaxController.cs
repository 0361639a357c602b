/*
 * Moves registered level parallax items by the game camera's movement each frame. Items register
 * and unregister through the public methods, and the list ignores duplicates. Update passes every
 * item the camera's position change since the previous frame, together with a speed multiplier.
 * While parallax is off, the previous position is still refreshed, so turning it back on does not
 * apply the motion made while it was off.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Level.Parallax;
using UnityEngine;

namespace Assets.Scripts.Controllers.Level.Parallax
{
    public class LevelParallaxController : MonoBehaviour
    {
        [Header("Parallax Which Will Be Open On Lite Mode")]
        public List<LevelParallaxItem> LiteModeParallaxItems;

        private GameController _gameController;

        private Transform _targetTransform;

        private bool _isParallaxActive;

        private float _parallaxSpeedMultiplier;

        private Vector3 _previousTargetPos;

        private List<LevelParallaxItem> _levelParallaxItems = new List<LevelParallaxItem>();

        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
            // The camera transform is the target whose frame-to-frame movement drives every item.
            _targetTransform = _gameController.GameCamera.transform;
        }

        private void OnEnable()
        {
            // Every enable starts with parallax switched off; a call to SetParallaxStatus(true) is
            // needed to resume it.
            ResetVariables();
        }

        private void Start()
        {
            _previousTargetPos = _targetTransform.position;
            // The multiplier is set to 1 here, after Awake and OnEnable, so a value given to
            // SetParallaxSpeedMultiplier before Start is overwritten.
            _parallaxSpeedMultiplier = 1;
        }

        private void Update()
        {
            if (!_isParallaxActive)
            {
                // Keeps the reference current; if the camera moved 5 units while inactive, the
                // next active frame gets only that frame's movement, not those 5 units as well.
                _previousTargetPos = _targetTransform.position;
                return;
            }

            foreach (var levelParallaxItem in _levelParallaxItems)
            {
                // The delta is current minus previous position, so a camera moving right gives a
                // positive x.
                levelParallaxItem.ParallaxItem(_targetTransform.position-_previousTargetPos, _parallaxSpeedMultiplier);
            }

            _previousTargetPos = _targetTransform.position;
        }

        public void ResetVariables()
        {
            SetParallaxStatus(false);
        }

        public bool CheckLevelParallaxItemIsRegistered(LevelParallaxItem levelParallaxItem)
        {
            return _levelParallaxItems.Contains(levelParallaxItem);
        }

        public void RegisterLevelParallaxItem(LevelParallaxItem levelParallaxItem)
        {
            if (CheckLevelParallaxItemIsRegistered(levelParallaxItem))
                return;
            
            _levelParallaxItems.Add(levelParallaxItem);
        }

        public void UnregisterLevelParallaxItem(LevelParallaxItem levelParallaxItem)
        {
            if (!CheckLevelParallaxItemIsRegistered(levelParallaxItem))
                return;
            
            _levelParallaxItems.Remove(levelParallaxItem);
        }
        
        public void SetParallaxStatus(bool isActive)
        {
            _isParallaxActive = isActive;
        }

        public void SetParallaxSpeedMultiplier(float parallaxSpeedMultiplier)
        {
            _parallaxSpeedMultiplier = parallaxSpeedMultiplier;
        }
    }
}
