/*
 * Implements a charged dash. Pressing SuperSpeed while standing still on the ground starts a
 * charge, and releasing it launches the character horizontally at a speed that grows with charge
 * time. During the charge, horizontal velocity is zeroed, related abilities are off and the facing
 * follows the raw Move axis, while any horizontal motion cancels the charge without a dash.
 * ChargeState exposes the progress for display, and ResetCharging lets other code end a charge.
 */
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Controllers.Audio;
using LucaDll.Helpers.Enums;
using UnityEngine;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;
using IConditionalAbility = Assets.Scripts.Behaviours.Characters.Abilities.IConditionalAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    public class SuperSpeedAbility : BaseAbility, IConditionalAbility, IControlLockable
    {
        #region Super Speed Consts

        /// <summary>
        /// Dash speed is 15 per second of charge; a speed under 7.5 (half a second) gives no dash,
        /// and anything above 20 (about 1.33 seconds) is capped.
        /// </summary>
        private const float _superSpeedMultiplier = 15;
        private const float _superSpeedMinAmount = 7.5f;
        private const float _superSpeedMaxAmount = 20;
        private const float _slideTolerance = 0.15f;

        #endregion

        private bool _onCharging;
        private float _lastChargingTime;
        private float _lastSpeedTime;
        private float _totalPassedTime;

        public bool ControlLock { get; set; }

        /// <summary>
        /// -1 when not charging, otherwise progress from 0 to 1: half a second gives 7.5 / 20 =
        /// 0.375.
        /// </summary>
        public float ChargeState => _onCharging ? Mathf.Min(_totalPassedTime * _superSpeedMultiplier, _superSpeedMaxAmount) / _superSpeedMaxAmount : -1;

        /// <summary>
        /// True only at rest within 0.15 of zero rigidbody speed, on the ground, and with this
        /// component enabled.
        /// </summary>
        public bool CanPerform => Mathf.Abs(_baseCharacterBehaviour.GetHorizontalVelocityFromRigidbody()) <= _slideTolerance && 
                                  _baseCharacterBehaviour.CollidableCharacter.IsOnGround &&
                                  enabled;

        protected override void Update()
        {
            if (!_baseCharacterBehaviour.CanMove)
            {
                return;
            }

            // The release check below also requires ControlLock to be off, so a release made while
            // locked is missed and the charge keeps running.
            if (!ControlLock && _playerInput.GetButtonDown("SuperSpeed") && !_onCharging && CanPerform)
            {
                // A 0.2s cooldown after the last dash or cancel. The charge sound plays only when
                // charging starts.
                if (Time.time - _lastSpeedTime >= 0.2f)
                {
                    _lastChargingTime = Time.time;
                    _onCharging = true;
                    StartCharging();
                    SetRelatedPhysics(false);
                    LucaAudioController.Instance.PlayLucaSuperSpeedChargeEffect();
                }
            }

            if (_onCharging)
            {
                var horizontalAxisRaw = _playerInput.GetAxisRaw("Move");
                if (horizontalAxisRaw < 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Left;
                }
                else if (horizontalAxisRaw > 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Right;
                }
                
                // Charge time is measured from the start every frame rather than accumulated.
                _totalPassedTime = Time.time - _lastChargingTime;

                // Any horizontal movement during charging cancels it without a dash, ending the
                // charge and its sound.
                if (Mathf.Abs(_baseCharacterBehaviour.GetHorizontalVelocity()) > Mathf.Epsilon)
                {
                    _lastSpeedTime = Time.time;
                    _onCharging = false;
                    _baseCharacterBehaviour.IsCharging = false;
                    SetRelatedPhysics(true);
                    LucaAudioController.Instance.StopLucaSuperSpeedChargeEffect();
                }
                else if (!ControlLock && _playerInput.GetButtonUp("SuperSpeed"))
                {
                    _lastSpeedTime = Time.time;
                    _onCharging = false;
                    StartSpeeding();
                    SetRelatedPhysics(true);
                    LucaAudioController.Instance.StopLucaSuperSpeedChargeEffect();
                    LucaAudioController.Instance.PlayLucaSuperSpeedEffect();
                }
            }
        }

        private void StartCharging()
        {
            _baseCharacterBehaviour.ApplyHorizontalVelocity(0);
            _baseCharacterBehaviour.IsCharging = true;
        }

        private void StartSpeeding()
        {
            // A charge of 0.8 seconds gives 12; 0.3 seconds gives 4.5, which becomes 0, so that
            // release only ends the charge.
            var totalSpeed = _totalPassedTime * _superSpeedMultiplier;
            if (totalSpeed < _superSpeedMinAmount)
            {
                totalSpeed = 0;
            }
            else if (totalSpeed > _superSpeedMaxAmount)
            {
                totalSpeed = _superSpeedMaxAmount;
            }
            
            // The rotation value sets the direction, so the dash goes the way the character faces
            // on release.
            _baseCharacterBehaviour.ApplyHorizontalVelocity((int)_baseCharacterBehaviour.CurrentHorizontalRotation * totalSpeed);
            _baseCharacterBehaviour.IsCharging = false;
        }

        /// <summary>
        /// Ends a charge from outside this class and starts the 0.2 second cooldown.
        /// </summary>
        public void ResetCharging()
        {
            _lastSpeedTime = Time.time;
            _onCharging = false;
            _baseCharacterBehaviour.IsCharging = false;
            SetRelatedPhysics(true);
        }
    }
}
