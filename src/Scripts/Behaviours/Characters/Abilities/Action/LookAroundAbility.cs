using System;
using UnityEngine;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    /// <summary>
    /// Holding "LookAround" raises LookAroundStateChanged(true); letting go raises false. While it
    /// is held, the stick's two axes move the view away from the character, up to LookDistance
    /// each way; the camera's offset override lapses on release and the view eases back.
    /// </summary>
    public class LookAroundAbility : BaseAbility
    {
        private const float LookDistance = 3f;

        public event Action<bool> LookAroundStateChanged;

        protected override void Update()
        {
            // Only starting needs CanMove; a release always ends the look, so it cannot stay on
            // through a death.
            if (_baseCharacterBehaviour.CanMove && _playerInput.GetButtonDown("LookAround"))
            {
                FireLookAroundStateChanged(true);
            }
            else if (_playerInput.GetButtonUp("LookAround"))
            {
                FireLookAroundStateChanged(false);
            }

            if (_baseCharacterBehaviour.IsLookingAround)
            {
                _gameController.CharacterCameraController.CameraOffsetOverride = new Vector2(
                    _playerInput.GetAxis(RewiredConsts.Action.Move), _playerInput.GetAxis(RewiredConsts.Action.MoveVertical)) * LookDistance;
            }
        }

        private void FireLookAroundStateChanged(bool isLookingAround)
        {
            LookAroundStateChanged?.Invoke(isLookingAround);
        }
    }
}
