/*
 * Runs a wall state machine while the character touches a wall off the ground, moving through
 * sticking, sliding and letting go. First contact zeroes horizontal velocity, sets IsSticking,
 * raises WallStickStarted and disables the first related ability, while normal gravity keeps
 * acting. Once the fall passes -2, gravity is set to zero, the fall is scaled down and sliding
 * starts with the second related ability disabled. While sliding, holding Move away from the
 * facing pushes the character off after the next fixed step, and leaving the wall or landing
 * restores gravity, clears both flags and re-enables related abilities through SetRelatedPhysics.
 */
using System;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Input;
using LucaDll.Helpers.Enums;
using UnityEngine;
using UnityEngine.Events;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    public class StickToWallAbility : BaseAbility
    {
        public event System.Action WallStickStarted;
        
        /// <summary>
        /// Push applied when a slide is dropped: x is multiplied by the input sign and y is set as
        /// upward velocity, so (8, 2) with right input gives velocity (8, 2).
        /// </summary>
        public Vector2 SlideCancelledVector = new Vector2(8f, 2f);
        
        /// <summary>
        /// At most one of these is true; when both are false, the next wall contact starts a new
        /// stick.
        /// </summary>
        private bool _onSticked;
        private bool _onSliding;

        #region Private Consts

        private const float _slideDec = 0.15f;
        private const float _slideMaxVelocityAmount = 2f;

        private const float _stickVelocityMultiplier = 0.15f;
        private const float _dropVelocityMultiplier = 1f;

        private const float _stickMinVelocity = -2f;
        private const float _dropPressTime = 0.1f;
        private const float _slideMaxSpeed = 4f;

        #endregion

        protected override void Update()
        {
            if (_baseCharacterBehaviour.CollidableCharacter.IsOnWall && !_baseCharacterBehaviour.CollidableCharacter.IsOnGround)
            {
                if (!_onSticked && !_onSliding)
                {
                    _onSticked = true;
                    StartStick();
                    // RelatedAbilities must hold at least two entries, because indices 0 and 1 are
                    // used directly.
                    RelatedAbilities[0].enabled = false;
                }
                else if (_onSticked)
                {
                    // Sticking lasts until the character falls faster than 2 units per second.
                    if (_baseCharacterBehaviour.GetVerticalVelocity() < _stickMinVelocity)
                    {
                        _onSticked = false;
                        _onSliding = true;
                        StartSliding();
                        RelatedAbilities[1].enabled = false;
                    }
                }
                else if (_onSliding)
                {
                    var dropSlide = false;
                    var horizontalAxisRaw = _playerInput.GetAxisRaw("Move");
                    var horizontalAxisActiveTime = _playerInput.GetAxisTimeActive("Move");
                    // A drop needs the raw axis pointing against the current facing for more than
                    // 0.1 seconds: a facing value of -1 needs positive input, and any other facing
                    // needs negative input.
                    if ((int)_baseCharacterBehaviour.CurrentHorizontalRotation == -1)
                    {
                        if (horizontalAxisRaw > 0 && horizontalAxisActiveTime > _dropPressTime)
                        {
                            dropSlide = true;
                        }
                    }
                    else
                    {
                        if (horizontalAxisRaw < 0 && horizontalAxisActiveTime > _dropPressTime)
                        {
                            dropSlide = true;
                        }
                    }

                    if (dropSlide)
                    {
                        // Deferred until after the next fixed step and checked again there, so no
                        // push is applied if wall contact ended in between; the facing also goes
                        // back to PreviousHorizontalRotation.
                        CoroutineController.DoAfterFixedUpdate(() => {
                            if (_baseCharacterBehaviour.CollidableCharacter.IsOnWall)
                            {
                                _baseCharacterBehaviour.CurrentHorizontalRotation = _baseCharacterBehaviour.PreviousHorizontalRotation;
                                _baseCharacterBehaviour.ApplyHorizontalVelocity(Mathf.Sign(horizontalAxisRaw) * SlideCancelledVector.x);
                                _baseCharacterBehaviour.ApplyVerticalVelocity(SlideCancelledVector.y);                                
                            }
                        });
                    }
                    else
                    {
                        OnSliding();
                    }
                }
            }
            else if (_onSticked || _onSliding)
            {
                _onSticked = false;
                _onSliding = false;
                StopStick();
                SetRelatedPhysics(true);
            }
        }

        private void StartStick()
        {
            _baseCharacterBehaviour.ApplyHorizontalVelocity(0);
            
            _baseCharacterBehaviour.IsSliding = false;
            _baseCharacterBehaviour.IsSticking = true;
            FireWallStickStarted();
        }

        private void StartSliding()
        {
            // Gravity is off during the slide, so OnSliding alone sets the fall speed each frame.
            _baseCharacterBehaviour.SetGravity(0);

            var verticalVelocity = _baseCharacterBehaviour.GetVerticalVelocity();
            // A fall of -3 becomes -0.45, which OnSliding then raises to the -2 floor.
            _baseCharacterBehaviour.ApplyVerticalVelocity(verticalVelocity * _stickVelocityMultiplier);
            
            _baseCharacterBehaviour.IsSticking = false;
            _baseCharacterBehaviour.IsSliding = true;
        }

        private void OnSliding()
        {
            var verticalVelocity = _baseCharacterBehaviour.GetVerticalVelocity();
            // The nudge is the vertical rotation value times 0.15, a result with magnitude under 2
            // is replaced by -2, and the magnitude is then capped at 4, so the slide speed
            // magnitude stays between 2 and 4.
            verticalVelocity += (int)_baseCharacterBehaviour.CurrentVerticalRotation * _slideDec;
            if (Mathf.Abs(verticalVelocity) < _slideMaxVelocityAmount)
            {
                verticalVelocity = _stickMinVelocity;
            }

            _baseCharacterBehaviour.CurrentVerticalRotation = VerticalRotation.Down;
            
            var slideVelocity = Mathf.Sign(verticalVelocity) * Mathf.Min(Mathf.Abs(verticalVelocity), _slideMaxSpeed);
                
            _baseCharacterBehaviour.ApplyVerticalVelocity(slideVelocity);
        }

        private void StopStick()
        {
            // Undoes the zero gravity set by StartSliding.
            _baseCharacterBehaviour.ResetGravity();
            
            _baseCharacterBehaviour.IsSticking = false;
            _baseCharacterBehaviour.IsSliding = false;
        }

        private void FireWallStickStarted()
        {
            if (WallStickStarted != null) WallStickStarted();
        }
    }
}
