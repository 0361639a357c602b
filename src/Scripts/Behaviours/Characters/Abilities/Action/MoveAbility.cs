/*
 * Turns horizontal input into a new horizontal velocity on every Update call and passes it to the
 * character through ApplyHorizontalVelocity. The input comes from MovementAxisOverride when that
 * is non-zero. Otherwise it is zero while LookAround is held or ControlLock is set, and the Move
 * axis in any other case. Two velocity models follow: on frictionless ground the value starts from
 * the rigidbody and may reach twice the movement speed, while elsewhere it starts from
 * GetHorizontalVelocity and uses separate ground and air rates. Steps are fixed amounts per call
 * and are not scaled by Time.deltaTime.
 */
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using LucaDll.Helpers.Enums;
using UnityEngine;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    public class MoveAbility : BaseAbility, IControlLockable
    {
        private Rigidbody2D _rigidbody2D;

        private float _prevSpeed;
        private float _frictionlessThresholdBroken;

        #region Physics Constants

        private const float _groundAcc = 0.25f;
        private const float _groundDec = 0.5f;
        private const float _groundFrc = 0.5f;

        private const float _airAcc = 0.25f;
        private const float _airDec = 0.25f;
        private const float _airFrc = 0.03f;

        private const float _frictionlessGroundAcc = 0.5f;
        private const float _frictionlessGroundDec = 0.5f;
        private const float _frictionlessGroundFrc = 0.05f;

        private const float _frictionlessMovementSpeedMultiplier = 2f;
        private const float _frictionlessMinSpeedThreshold = 8f;

        /// <summary>
        /// Speed band for partial stick input, filled once in Start; later changes to
        /// CurrentMovementSpeed do not update it.
        /// </summary>
        private float _minAdjustedSpeed;
        private float _maxAdjustedSpeed;

        #endregion

        /// <summary>
        /// A non-zero value replaces player input and is clamped to [-1, 1]; zero means the
        /// player's axis is used.
        /// </summary>
        public float MovementAxisOverride { get; set; }
        public bool ControlLock { get; set; }

        /// <summary>
        /// Start runs after every Awake, so the character reference cached in BaseAbility.Awake is
        /// already set here.
        /// </summary>
        private void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();

            // With a movement speed of 8 this gives a band of 2 to 8, so a half tilt targets
            // Lerp(2, 8, 0.5) = 5.
            _maxAdjustedSpeed = _baseCharacterBehaviour.CurrentMovementSpeed;
            _minAdjustedSpeed = _maxAdjustedSpeed * _groundAcc;
        }

        protected override void Update()
        {
            // No velocity is written on this frame, so the character keeps whatever velocity it
            // already has.
            if (!_baseCharacterBehaviour.CanMove)
            {
                _baseCharacterBehaviour.IsAttemptingMove = false;
                return;
            }
            // If there is no overrided axis value and "LookAround" key pressed, then create the lock
            var horizontalAxis = !Mathf.Approximately(MovementAxisOverride, 0)
                                    ? Mathf.Clamp(MovementAxisOverride, -1, 1)
                                    : _playerInput.GetButton("LookAround")
                                        ? 0
                                        : ControlLock
                                            ? 0
                                            : _playerInput.GetAxis(RewiredConsts.Action.Move);

            var absHorizontalAxis = Mathf.Abs(horizontalAxis);

            _baseCharacterBehaviour.IsAttemptingMove = absHorizontalAxis > Mathf.Epsilon;

            var rigidbodyHorizontalVelocity = 0f;
            // Frictionless ground reads velocity from the rigidbody itself, while other surfaces
            // use GetHorizontalVelocity.
            if (_baseCharacterBehaviour.CollidableCharacter.IsOnFrictionlessGround)
            {
                rigidbodyHorizontalVelocity = _baseCharacterBehaviour.GetHorizontalVelocityFromRigidbody();
                var rigidbodyVerticalVelocity = _baseCharacterBehaviour.GetVerticalVelocity();
                
                if (horizontalAxis < 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Left;
                    
                    // Speed is zeroed when IsFrontSideOnGround is set, or when the body still
                    // moves right while IsBackSideOnGround is set; the same test is used in every
                    // input branch.
                    if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround ||
                        (rigidbodyHorizontalVelocity > 0 && _baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround))
                    {
                        rigidbodyHorizontalVelocity = 0;
                    }
                    else if (rigidbodyHorizontalVelocity > 0)
                    {
                        // When moving against the input, a flat 0.5 is removed each frame whatever
                        // the stick tilt.
                        rigidbodyHorizontalVelocity -= _frictionlessGroundDec;
                    }
                    else if (rigidbodyHorizontalVelocity > -_baseCharacterBehaviour.CurrentMovementSpeed * _frictionlessMovementSpeedMultiplier)
                    {
                        // While the vertical velocity is positive the push is halved, so full tilt
                        // adds 0.25 per frame instead of 0.5.
                        if (rigidbodyVerticalVelocity > 0)
                        {
                            rigidbodyHorizontalVelocity -= _frictionlessGroundDec * absHorizontalAxis * 0.5f;
                        }
                        else
                        {
                            rigidbodyHorizontalVelocity -= _frictionlessGroundDec * absHorizontalAxis;
                        }
                    }
                }
                else if (horizontalAxis > 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Right;
                    
                    if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround ||
                        (rigidbodyHorizontalVelocity < 0 && _baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround))
                    {
                        rigidbodyHorizontalVelocity = 0;
                    }
                    else if (rigidbodyHorizontalVelocity < 0)
                    {
                        rigidbodyHorizontalVelocity += _frictionlessGroundDec;
                    }
                    else if (rigidbodyHorizontalVelocity < _baseCharacterBehaviour.CurrentMovementSpeed * _frictionlessMovementSpeedMultiplier)
                    {
                        if (rigidbodyVerticalVelocity > 0)
                        {
                            rigidbodyHorizontalVelocity += _frictionlessGroundDec * absHorizontalAxis * 0.5f;
                        }
                        else
                        {
                            rigidbodyHorizontalVelocity += _frictionlessGroundDec * absHorizontalAxis;
                        }
                    }
                }
                else if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround ||
                         (_baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround &&
                            (int)_baseCharacterBehaviour.CurrentHorizontalRotation * Mathf.Sign(rigidbodyHorizontalVelocity) <= -1))
                {
                    rigidbodyHorizontalVelocity = 0;
                }
                else
                {
                    // Friction of 0.05 per frame pulls toward zero without crossing it: 0.03
                    // becomes 0 and -1 becomes -0.95.
                    rigidbodyHorizontalVelocity -= Mathf.Min(Mathf.Abs(rigidbodyHorizontalVelocity), _frictionlessGroundFrc) * Mathf.Sign(rigidbodyHorizontalVelocity);
                }
            }
            else
            {
                rigidbodyHorizontalVelocity = _baseCharacterBehaviour.GetHorizontalVelocity();
                if (horizontalAxis < 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Left;
                    
                    if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround ||
                        (rigidbodyHorizontalVelocity > 0 && _baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround))
                    {
                        rigidbodyHorizontalVelocity = 0;
                    }
                    else if (rigidbodyHorizontalVelocity > 0)
                    {
                        // Reversing brakes by 0.5 per frame on ground and by 0.25 in the air.
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity -= _groundDec;
                        else rigidbodyHorizontalVelocity -= _airDec;
                    }
                    else if (absHorizontalAxis < 0.99f && rigidbodyHorizontalVelocity < -Mathf.Lerp(_minAdjustedSpeed, _maxAdjustedSpeed, absHorizontalAxis))
                    {
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity += _groundDec;
                        else rigidbodyHorizontalVelocity += _airDec;
                    }
                    else if (rigidbodyHorizontalVelocity > -_baseCharacterBehaviour.CurrentMovementSpeed)
                    {
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity -= _groundAcc * absHorizontalAxis;
                        else rigidbodyHorizontalVelocity -= _airAcc * absHorizontalAxis;
                    }
                }
                else if (horizontalAxis > 0)
                {
                    _baseCharacterBehaviour.CurrentHorizontalRotation = HorizontalRotation.Right;
                    
                    if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround ||
                        (rigidbodyHorizontalVelocity < 0 && _baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround))
                    {
                        rigidbodyHorizontalVelocity = 0;
                    }
                    else if (rigidbodyHorizontalVelocity < 0)
                    {
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity += _groundDec;
                        else rigidbodyHorizontalVelocity += _airDec;
                    }
                    else if (absHorizontalAxis < 0.99f && rigidbodyHorizontalVelocity > Mathf.Lerp(_minAdjustedSpeed, _maxAdjustedSpeed, absHorizontalAxis))
                    {
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity -= _groundDec;
                        else rigidbodyHorizontalVelocity -= _airDec;
                    }
                    else if (rigidbodyHorizontalVelocity < _baseCharacterBehaviour.CurrentMovementSpeed)
                    {
                        if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround) rigidbodyHorizontalVelocity += _groundAcc * absHorizontalAxis;
                        else rigidbodyHorizontalVelocity += _airAcc * absHorizontalAxis;
                    }
                }
                else if (_baseCharacterBehaviour.CollidableCharacter.IsFrontSideOnGround || 
                        (_baseCharacterBehaviour.CollidableCharacter.IsBackSideOnGround && 
                            (int)_baseCharacterBehaviour.CurrentHorizontalRotation * Mathf.Sign(rigidbodyHorizontalVelocity) <= -1))
                {
                    rigidbodyHorizontalVelocity = 0;
                }
                else if (_baseCharacterBehaviour.CollidableCharacter.IsOnGround)
                {
                    rigidbodyHorizontalVelocity -= Mathf.Min(Mathf.Abs(rigidbodyHorizontalVelocity), _groundFrc) * Mathf.Sign(rigidbodyHorizontalVelocity);
                }
                else
                {
                    rigidbodyHorizontalVelocity -= Mathf.Min(Mathf.Abs(rigidbodyHorizontalVelocity), _airFrc) * Mathf.Sign(rigidbodyHorizontalVelocity);
                }
            }

            // Written every frame the character can move, even when the result is zero.
            _baseCharacterBehaviour.ApplyHorizontalVelocity(rigidbodyHorizontalVelocity);
        }
    }
}
