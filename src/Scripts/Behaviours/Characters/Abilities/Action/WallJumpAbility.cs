/*
 * Performs one wall jump per wall contact. While the character is on a wall and off the ground, a
 * Jump press sets horizontal and vertical velocity, plays the wall jump sound, raises
 * WallJumpEvent and disables the related abilities. The _onWallJumped flag blocks further wall
 * jumps until the character leaves the wall or lands. After that, once the next fixed step has
 * run, the flag is cleared and the related abilities are restored.
 */
using System;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Input;
using UnityEngine;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    public class WallJumpAbility : BaseAbility
    {
        public event WallJumpedEvent WallJumpEvent;

        private bool _onWallJumped;
        private float _lastWallJumpedTime;

        #region Wall Jump Consts

        /// <summary>
        /// Towards values apply when the input matches the current facing and away values
        /// otherwise; both give 8 upward.
        /// </summary>
        private const float _wallJumpTowardsHorizontalVelocity = 9;
        private const float _wallJumpTowardsVerticalVelocity = 8;
        private const float _wallJumpAwayHorizontalVelocity = 7;
        private const float _wallJumpAwayVerticalVelocity = 8;

        #endregion

        protected override void Update()
        {
            if (_baseCharacterBehaviour.CollidableCharacter.IsOnWall && !_baseCharacterBehaviour.CollidableCharacter.IsOnGround)
            {
                if (_playerInput.GetButtonDown("Jump") && !_onWallJumped)
                {
                    _lastWallJumpedTime = Time.time;
                    _onWallJumped = true;
                    StartWallJump();
                    SetRelatedPhysics(false);
                }
            }
            else if (_onWallJumped)
            {
                // Deferred so the reset happens after the physics step that follows leaving the
                // wall.
                CoroutineController.DoAfterFixedUpdate(() => {
                   _onWallJumped = false;
                    SetRelatedPhysics(true);
                });
            }
        }

        private void StartWallJump()
        {
            LucaAudioController.Instance.PlayWallJumpAudio();
                        
            float horizontalVelocity;
            float verticalVelocity;
                        
            var horizontalAxisRaw = _playerInput.GetAxisRaw(RewiredConsts.Action.Move);
            // Input that agrees with the facing (negative input with a facing value of -1,
            // positive input otherwise) picks the stronger push of 9; no input or opposite input
            // picks 7.
            if ((int)_baseCharacterBehaviour.CurrentHorizontalRotation == -1)
            {
                if (horizontalAxisRaw < 0)
                {
                    horizontalVelocity = _wallJumpTowardsHorizontalVelocity;
                    verticalVelocity = _wallJumpTowardsVerticalVelocity;
                }
                else
                {
                    horizontalVelocity = _wallJumpAwayHorizontalVelocity;
                    verticalVelocity = _wallJumpAwayVerticalVelocity;
                }
            }
            else
            {
                if (horizontalAxisRaw > 0)
                {
                    horizontalVelocity = _wallJumpTowardsHorizontalVelocity;
                    verticalVelocity = _wallJumpTowardsVerticalVelocity;
                }
                else
                {
                    horizontalVelocity = _wallJumpAwayHorizontalVelocity;
                    verticalVelocity = _wallJumpAwayVerticalVelocity;
                }
            }

            // The facing is set back to PreviousHorizontalRotation before its value picks the jump
            // direction, so a value of 1 in the towards case gives horizontal velocity 9.
            _baseCharacterBehaviour.CurrentHorizontalRotation = _baseCharacterBehaviour.PreviousHorizontalRotation;
            
            _baseCharacterBehaviour.ApplyHorizontalVelocity((int)_baseCharacterBehaviour.CurrentHorizontalRotation * horizontalVelocity);
            _baseCharacterBehaviour.ApplyVerticalVelocity(verticalVelocity);

            FireWallJumpEvent();
        }

        private void FireWallJumpEvent()
        {
            if (WallJumpEvent != null)
            {
                WallJumpEvent();
            }
        }

        public delegate void WallJumpedEvent();
    }
}
