/*
 * Drives a 2D physics character: each frame Update picks a CharacterStatus from the ability flags
 * and collision state, and the CurrentStatus setter pushes it into the Animator and raises the
 * static status event. FixedUpdate writes a separately stored horizontal velocity into the
 * Rigidbody2D each physics step and builds up or drains a heat meter; a full meter kills the
 * character. Die and Celebrate drive the Animator's Death parameter, and CharacterStatusChanged
 * clears that parameter whenever the status leaves Dead. Abilities get a CharacterAbilityState
 * each, and a change of state enables or disables the matching component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Solrivan.SolrivanSpawnManager;
using Assets.Scripts.Behaviours.Characters.Abilities;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Controllers.Animator.Character;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Particle;
using Assets.Scripts.Helpers.Visual;
using Assets.Scripts.Models.Game.Collidable;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Characters
{
    public abstract class BaseCharacterBehaviour : SolrivanSpawnItem
    {
        /// <summary>
        /// Seconds of continuous Stand or Bored status after which Update reports Bored instead of
        /// Stand.
        /// </summary>
        private const float BoredomDuration = 20.0f;
        private const float CelebrationDuration = 5f;
        /// <summary>
        /// Value written to the Animator's Death integer by Celebrate; the real death types use the
        /// same parameter.
        /// </summary>
        private const int CelebrationAnimationId = 100;
        /// <summary>
        /// Static, so every character instance raises through the same delegate; it is raised only
        /// when the status really changes.
        /// </summary>
        public static Action<CharacterStatus, CharacterStatus> CharacterStatusChangedEvent;

        #region Variables

        #region Status Variables

        private Luca _luca;

        /// <summary>
        /// Set directly in OnEnable, which bypasses the setter, so no event fires and the Animator
        /// is not updated there.
        /// </summary>
        private CharacterStatus _currentStatus;

        [HideInInspector]
        public CharacterStatus PreviousStatus;

        private HorizontalRotation _currentHorizontalRotation;

        [HideInInspector]
        public HorizontalRotation PreviousHorizontalRotation;

        private VerticalRotation _currentVerticalRotation;

        [HideInInspector]
        public VerticalRotation PreviousVerticalRotation;

        [HideInInspector]
        public bool CanMove;

        [HideInInspector]
        public bool CanTakeDamage;

        [HideInInspector]
        public bool IsSticking;

        [HideInInspector]
        public bool IsSliding;

        [HideInInspector]
        public bool IsClimbing;

        [HideInInspector]
        public bool IsCharging;

        [HideInInspector]
        public bool IsLookingAround;

        [HideInInspector]
        public bool IsAttemptingMove;

        #endregion

        public CollidableCharacter CollidableCharacter;

        public CharacterAnimatorController CharacterAnimatorController;

        public float RotationSmoothness;

        public GameObject CelebrationEffectPrefab;
        public GameObject CaughtSpot;

        [Header("Hotness Parameters")]
        public float HotRecoveryRate;

        public float HotRecoveryDelay;

        public Color HotColor;

        /// <summary>
        /// Heat gained per second for the current physics step; FixedUpdate zeroes it after use, so
        /// a source has to set it again every step.
        /// </summary>
        private float _hot;

        #region Non-Public Variables

        private Rigidbody2D _rigidbody2D;

        private CircleCollider2D _circleCollider2D;

        // We will simulate the horizontal velocity manually
        private float _horizontalVelocity;

        private float _previousGravity;

        /// <summary>
        /// Seconds spent in Stand or Bored; reset to zero by any other status.
        /// </summary>
        private float _idleDuration;

        /// <summary>
        /// Countdown that must reach zero before Hotness starts to drain; refilled to
        /// HotRecoveryDelay on every step with heat.
        /// </summary>
        private float _remainingHotRecoveryDelay;

        /// <summary>
        /// For blob shadow
        /// </summary>
        private Transform _shadowContainer;

        /// <summary>
        /// Cache for local position of shadow container
        /// </summary>
        private Vector2 _defaultShadowContainerPos;

        private float _targetShadowFlight;

        private Quaternion _targetQuaternion;

        private CharacterTintObject _tint;

        #endregion

        #endregion

        #region Properties

        public static event Action<MoveStatus> MoveStatusChanged;

        /// <summary>
        /// Looks up Luca.Instance on first use and caches it.
        /// </summary>
        protected Luca Luca => _luca ?? (_luca = Luca.Instance);

        public CharacterStatus CurrentStatus
        {
            get => _currentStatus;
            // The event fires only on a real change, but CharacterStatusChanged runs on every
            // assignment, including the one Update makes each frame, so the Animator Status
            // integer is rewritten each time.
            set
            {
                PreviousStatus = _currentStatus;
                _currentStatus = value;
                if (PreviousStatus != _currentStatus)
                {
                    FireCharacterStatusChangedEvent(PreviousStatus, _currentStatus);
                }

                CharacterStatusChanged();
            }
        }

        public HorizontalRotation CurrentHorizontalRotation
        {
            get => _currentHorizontalRotation;
            // On a change, Previous is set to the opposite direction and the animator child is
            // turned 0 or 180 degrees about Y to mirror the sprite.
            set
            {
                if (_currentHorizontalRotation == value)
                {
                    return;
                }

                _currentHorizontalRotation = value;
                PreviousHorizontalRotation = _currentHorizontalRotation == HorizontalRotation.Right ? HorizontalRotation.Left : HorizontalRotation.Right;

                if (_currentHorizontalRotation != PreviousHorizontalRotation)
                {
                    CharacterAnimatorController.transform.localRotation = Quaternion.Euler(0f, _currentHorizontalRotation == HorizontalRotation.Right ? 0f : 180f, 0f);
                }
            }
        }

        public VerticalRotation CurrentVerticalRotation
        {
            get => _currentVerticalRotation;
            // Previous is only recorded when the value actually changes, so repeated equal
            // assignments keep the older previous value.
            set
            {
                if (_currentVerticalRotation == value)
                {
                    return;
                }

                PreviousVerticalRotation = _currentVerticalRotation;
                _currentVerticalRotation = value;
            }
        }

        public LucaDll.Hero.Hero Hero { get; set; }

        public Dictionary<LucaCharacter.CharacterAbilityTypes, LucaCharacter.CharacterAbilityState> AbilityStates { get; private set; }

        #region Stats

        public float CurrentHitPoints { get; set; }

        public float CurrentMovementSpeed { get; set; }

        public float CurrentDashDistance { get; set; }

        public float CurrentDashCooldown { get; set; }

        public float CurrentJumpHeight { get; set; }

        public int CurrentJumpCount { get; set; }

        #endregion

        public Animator Animator { get; private set; }

        public float LastFallSpeed { get; set; }

        /// <summary>
        /// Heat meter clamped to 0..1 by FixedUpdate; it kills the character above 0.999 and tints
        /// it toward HotColor.
        /// </summary>
        public float Hotness { get; private set; }

        public float Hot
        {
            get => _hot;
            // Any positive value also asks the audio controller for the hot roof effect, while
            // setting zero plays nothing.
            set
            {
                _hot = value;
                if (_hot > 0)
                {
                    LucaAudioController.Instance.PlayHotRoofEffect();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the required Rigidbody2D, CircleCollider2D, CharacterTintObject and Animator, which
        /// the rest of the class uses without null checks.
        /// </summary>
        protected virtual void Awake()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _circleCollider2D = GetComponent<CircleCollider2D>();
            _tint = GetComponent<CharacterTintObject>();

            Animator = GetComponentInChildren<Animator>();

            _horizontalVelocity = 0f;

            _targetQuaternion = Quaternion.identity;

            // Saved once here so ResetGravity can restore this starting scale after SetGravity
            // changes it.
            _previousGravity = _rigidbody2D.gravityScale;

            // Passing true finds the blob shadow even while it is inactive; its parent container
            // is what gets tweened on Burst deaths and restored on status changes.
            var blob = GetComponentInChildren<BlobShadow>(true);
            _shadowContainer = blob.transform.parent;
            _defaultShadowContainerPos = _shadowContainer.localPosition;
            _targetShadowFlight = _shadowContainer.localPosition.y + blob.MaxDistance;
            ((LookAroundAbility)GetAbilityScript(LucaCharacter.CharacterAbilityTypes.LookAround)).LookAroundStateChanged += b => IsLookingAround = b;

            // Builds the ability state map here, so AbilityStates is filled before any other
            // script reads it after Awake.
            ResetCharacterAbilityStates();
            // Subscribe to events
            GameController.CharacterDeathCompleted += CharacterDeathCompleted;

            LucaAudioController.Instance.CharacterAudioListener = GetComponent<AudioListener>();
        }

        private void CharacterDeathCompleted(BaseCharacterBehaviour character, CharacterDeath characterDeath)
        {
            // Assigning through the setter clears the Dead status, which resets the Death
            // parameter and the shadow position in CharacterStatusChanged.
            CurrentStatus = default(CharacterStatus);
        }

        protected virtual void OnEnable()
        {
            RegisterEvents();
            // Turns collision and dynamic physics back on, undoing the kinematic state a death
            // leaves behind.
            SetCharacterStatus(true);
            ResetHotness();
            ((LookAroundAbility)GetAbilityScript(LucaCharacter.CharacterAbilityTypes.LookAround)).LookAroundStateChanged += b => IsLookingAround = b;
            _currentStatus = CharacterStatus.Stand;

            CaughtSpot.SetActive(false);
        }

        protected virtual void OnDisable()
        {
            UnregisterEvents();
        }

        private void OnDestroy()
        {
            // Unsubscribe from events
            GameController.CharacterDeathCompleted -= CharacterDeathCompleted;
        }

        /// <summary>
        /// Status is picked by priority: look, stick, slide, climb, charge, loop-roll ground, then
        /// the velocity and ground checks; for example, looking while sticking gives Look.
        /// </summary>
        protected virtual void Update()
        {
            // Dead (also set by Celebrate) freezes status selection and the Animator parameter
            // updates until something assigns another status.
            if (GameController.CurrentGameState != GameStates.GameCycle ||
                CurrentStatus == CharacterStatus.Dead)
                return;


            // Set current status
            if (IsLookingAround)
            {
                CurrentStatus = CharacterStatus.Look;
            }
            else if (IsSticking)
            {
                CurrentStatus = CharacterStatus.Stick;
            }
            else if (IsSliding)
            {
                CurrentStatus = CharacterStatus.Slide;
            }
            else if (IsClimbing)
            {
                CurrentStatus = CharacterStatus.Climb;
            }
            else if (IsCharging)
            {
                CurrentStatus = CharacterStatus.Charge;
            }
            else if (CollidableCharacter.IsOnLoopRollGround)
            {
                CurrentStatus = CharacterStatus.Move;
            }
            else
            {
                // Airborne with a vertical speed of 0.2 or less, as near the top of a jump,
                // matches no branch, so the status from the last frame stays.
                if (!CollidableCharacter.IsOnGround && Mathf.Abs(_rigidbody2D.velocity.y) > 0.2f)
                {
                    LastFallSpeed = GetVerticalVelocity();
                    // Check for vertical velocity
                    CurrentStatus = CharacterStatus.Jump;
                }
                else if (CollidableCharacter.IsOnGround)
                {
                    // Check for horizontal velocity
                    if (CollidableCharacter.IsFrontSideOnObstacle)
                    {
                        // Blocked in front: Pushing while move input is held, otherwise Leaning.
                        CurrentStatus = IsAttemptingMove ? CharacterStatus.Pushing : CharacterStatus.Leaning;
                    }
                    else if (Mathf.Abs(_rigidbody2D.velocity.x) > 0.2f)
                    {
                        CurrentStatus = CharacterStatus.Move;
                    }
                    else
                    {
                        // Example: after 20.1 s of standing, _idleDuration is above
                        // BoredomDuration and the status becomes Bored; any other status resets
                        // the timer.
                        CurrentStatus = _idleDuration > BoredomDuration ? CharacterStatus.Bored : CharacterStatus.Stand;
                    }
                }
            }

            Animator.SetBool("Ground", CollidableCharacter.IsOnGround);
            // Speed comes from the stored horizontal velocity, not from the rigidbody.
            Animator.SetFloat("Speed", Mathf.Abs(GetHorizontalVelocity()));
            Animator.SetFloat("VerticalSpeed", GetVerticalVelocity());
            if (CurrentStatus == CharacterStatus.Stand || CurrentStatus == CharacterStatus.Bored)
            {
                _idleDuration += Time.deltaTime;
            }
            else
            {
                _idleDuration = 0f;
            }
        }

        protected virtual void FixedUpdate()
        {
            if (GameController.CurrentGameState != GameStates.GameCycle)
                return;
            var verticalVelocity = _rigidbody2D.velocity.y;

            // The stored horizontal velocity overwrites the rigidbody's x every physics step,
            // while y is kept from physics, so horizontal motion follows ApplyHorizontalVelocity.
            _rigidbody2D.velocity = new Vector2(_horizontalVelocity, verticalVelocity);
            // Heat rises by Hot per second; without heat it drains at HotRecoveryRate only once
            // the delay has run out. Example: Hot 0.5 and step 0.02 add 0.01 per step, so about
            // 100 steps fill the meter from zero.
            Hotness = Mathf.Clamp01(Hotness + (Hot > 0.001f ? Hot : _remainingHotRecoveryDelay < 0.001f ? -HotRecoveryRate : 0) * Time.fixedDeltaTime);
            // Any step with heat refills the delay; otherwise it counts down by the step time,
            // never below zero.
            _remainingHotRecoveryDelay = Hot > 0.001f ? HotRecoveryDelay : Mathf.Max(_remainingHotRecoveryDelay - Time.fixedDeltaTime, 0);

            if (Hotness > 0.999f)
                Luca.GameController.KillCharacter(CharacterDeath.Heat);

            // White at Hotness 0, fully HotColor at 1.
            _tint.SetAdditionalTint(Color.Lerp(Color.white, HotColor, Hotness));
            Hot = 0;
        }

        public void ResetHotness()
        {
            Hot = 0;
            Hotness = 0;
            _remainingHotRecoveryDelay = 0;
            LucaAudioController.Instance.StopHotRoofEffect();
        }

        public virtual void ResetVariables()
        {
            // Also zeroes the stored horizontal velocity, so the next FixedUpdate does not restore
            // the old speed.
            ResetVelocity();
            SetCharacterAbilitiesStatus(false);
        }

        public virtual void SetCharacterAbilitiesStatus(bool isEnabled)
        {
            CanMove = isEnabled;
            CanTakeDamage = isEnabled;
        }

        /// <summary>
        /// Replaces the whole map with one entry per enum value, each starting enabled; a type
        /// GetAbilityScript does not handle gets a state holding null.
        /// </summary>
        public virtual void ResetCharacterAbilityStates()
        {
            AbilityStates = new Dictionary<LucaCharacter.CharacterAbilityTypes, LucaCharacter.CharacterAbilityState>();
            foreach (LucaCharacter.CharacterAbilityTypes characterAbilityType in Enum.GetValues(typeof(LucaCharacter.CharacterAbilityTypes)))
            {
                var baseAbility = GetAbilityScript(characterAbilityType);
                LucaCharacter.CharacterAbilityState characterAbilityState = new LucaCharacter.CharacterAbilityState(baseAbility, true);
                AbilityStates.Add(characterAbilityType, characterAbilityState);
                // Later State changes reach AbilityStateChanged, which turns the matching
                // component on or off.
                characterAbilityState.StateChangedEvent += AbilityStateChanged;
            }
        }

        /// <summary>
        /// Each ability is looked up as a component on this GameObject; unlisted types return null.
        /// </summary>
        public BaseAbility GetAbilityScript(LucaCharacter.CharacterAbilityTypes characterAbilityType)
        {
            switch (characterAbilityType)
            {
                case LucaCharacter.CharacterAbilityTypes.SuperSpeed:
                    return GetComponent<SuperSpeedAbility>();
                case LucaCharacter.CharacterAbilityTypes.DoubleJump:
                    return GetComponent<JumpAbility>();
                case LucaCharacter.CharacterAbilityTypes.WallJump:
                    return GetComponent<WallJumpAbility>();
                case LucaCharacter.CharacterAbilityTypes.StickToWall:
                    return GetComponent<StickToWallAbility>();
                case LucaCharacter.CharacterAbilityTypes.LookAround:
                    return GetComponent<LookAroundAbility>();
                case LucaCharacter.CharacterAbilityTypes.LoopRoll:
                    return GetComponent<LoopRollAbility>();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Turning off the double jump clears CanDoubleJump and leaves the JumpAbility component
        /// enabled; every other ability is enabled or disabled as a whole.
        /// </summary>
        private void AbilityStateChanged(BaseAbility abilityItem, bool state)
        {
            if (abilityItem is JumpAbility)
            {
                ((JumpAbility)abilityItem).CanDoubleJump = state;
                return;
            }

            abilityItem.enabled = state;
        }

        /// <summary>
        /// Example: ItemName "Luca" with Index 2 names the object "Luca_2".
        /// </summary>
        public override void InstantiateItem()
        {
            // Rename game object
            transform.name = $"{ItemName}_{Index}";
        }

        /// <summary>
        /// Copies the hero's final stats into the current values; Hero must be assigned before this
        /// is called.
        /// </summary>
        public virtual void ResetStats()
        {
            CurrentHitPoints = Hero.FinalCharacterStats.HitPoints;
            CurrentMovementSpeed = Hero.FinalCharacterStats.MovementSpeed;
            CurrentDashDistance = Hero.FinalCharacterStats.DashDistance;
            CurrentDashCooldown = Hero.FinalCharacterStats.DashCooldown;
            CurrentJumpHeight = Hero.FinalCharacterStats.JumpHeight;
            CurrentJumpCount = Hero.FinalCharacterStats.JumpCount;
        }

        /// <summary>
        /// With the default death type the cleanup and callback run at once, with no animation and
        /// no physics change; any other type plays the death animation first.
        /// </summary>
        public virtual void Die(CharacterDeath death, Action actionToInvoke = null)
        {
            CurrentStatus = CharacterStatus.Dead;

            Action actionToInvokeAfterDeathAnim = () =>
            {
                ResetHotness();
                ((SuperSpeedAbility)GetAbilityScript(LucaCharacter.CharacterAbilityTypes.SuperSpeed)).ResetCharging();
            };

            if (death == default(CharacterDeath))
            {
                actionToInvokeAfterDeathAnim();
                actionToInvoke?.Invoke();
                return;
            }

            // Disables the collider and makes the body kinematic and still for the duration of the
            // animation.
            SetCharacterStatus(false);

            // Burst lifts the shadow container 30 units over 2 seconds; CharacterStatusChanged
            // cancels that tween when the status leaves Dead.
            if (death == CharacterDeath.Burst)
                LeanTween.moveLocalY(_shadowContainer.gameObject, 30f, 2f);
            else if (death == CharacterDeath.Scare)
                CaughtSpot.SetActive(true);

            // Raised sorting order keeps the death animation drawn in front; the callback restores
            // it.
            CharacterAnimatorController.SetSortingOrder(150);

            Animator.SetInteger("Death", (int)death);

            // The callback runs 0.5 s after the death layer animation ends, or never if the object
            // is deactivated first.
            CoroutineController.StartChildCoroutine(DoAfterDeathAnimationComplete(0.5f, () =>
            {
                CharacterAnimatorController.ResetSortingOrder();
                actionToInvokeAfterDeathAnim();
                actionToInvoke?.Invoke();
            }));
        }

        /// <summary>
        /// Waits one frame so the Animator has entered the new death state, then polls until the
        /// Death layer's normalized time reaches 0.999.
        /// </summary>
        public IEnumerator DoAfterDeathAnimationComplete(float delay, Action action)
        {
            // wait a frame for safety
            yield return null;

            int deathLayer = Animator.GetLayerIndex("Death");
            while (gameObject.activeSelf && Animator.GetCurrentAnimatorStateInfo(deathLayer).normalizedTime < 0.999f)
                yield return null; // wait some more ...

            // A character deactivated during the animation never runs the action.
            if (gameObject.activeSelf)
            {
                yield return new WaitForSeconds(delay);
                action();
            }
        }

        /// <summary>
        /// Sets the lock on every IControlLockable component on this GameObject.
        /// </summary>
        public void SetControlLock(bool b)
        {
            foreach (var item in GetComponents<IControlLockable>())
            {
                item.ControlLock = b;
            }
        }

        /// <summary>
        /// Returns the celebration length so a caller can wait for it; the Dead status stops Update
        /// from overwriting the animation meanwhile.
        /// </summary>
        public float Celebrate()
        {
            ResetVelocity();
            Animator.SetInteger("Death", CelebrationAnimationId);
            // Set after the Death parameter, because CharacterStatusChanged zeroes Death for any
            // non-Dead status and leaves it as is for Dead.
            CurrentStatus = CharacterStatus.Dead;
            Instantiate(CelebrationEffectPrefab, transform.position, CelebrationEffectPrefab.transform.rotation);
            LucaAudioController.Instance.PlayLevelFinishCelebrateEffect();
            // After 5 seconds the Death parameter is cleared and Stand is assigned, which lets
            // Update pick statuses again.
            CoroutineController.DoAfterGivenTime(CelebrationDuration, () =>
            {
                Animator.SetInteger("Death", 0);
                CurrentStatus = CharacterStatus.Stand;
            });

            return CelebrationDuration;
        }

        #region Rigidbody Functions

        /// <summary>
        /// True makes the body dynamic with collision; false turns off the collider, zeroes
        /// velocity and makes it kinematic so physics stops moving it.
        /// </summary>
        private void SetCharacterStatus(bool isActive)
        {
            if (isActive)
            {
                _circleCollider2D.enabled = true;

                _rigidbody2D.WakeUp();

                _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            }
            else
            {
                _circleCollider2D.enabled = false;

                _rigidbody2D.Sleep();

                _rigidbody2D.velocity = Vector2.zero;

                _rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
            }
        }

        private void CharacterStatusChanged()
        {
            // Skipped while the Animator is inactive, so a status set then is not shown until the
            // next assignment.
            if (!Animator.isActiveAndEnabled)
                return;
            // Leaving Dead clears the death or celebration animation and puts the shadow container
            // back at its cached local position.
            if (CurrentStatus != CharacterStatus.Dead)
            {
                Animator.SetInteger("Death", 0);
                LeanTween.cancel(_shadowContainer.gameObject);
                _shadowContainer.localPosition = _defaultShadowContainerPos;
            }

            Animator.SetInteger("Status", (int)CurrentStatus);
        }

        #region Quaternion Functions

        /// <summary>
        /// Only stores the rotation; it is not applied to the transform here.
        /// </summary>
        public void ApplyQuaternion(Quaternion quaternion)
        {
            _targetQuaternion = quaternion;
        }

        public Quaternion GetQuaternion()
        {
            return _targetQuaternion;
        }

        /// <summary>
        /// The transform's actual rotation, which can differ from the stored target.
        /// </summary>
        public Quaternion GetQuaternionFromTransform()
        {
            return transform.rotation;
        }

        #endregion

        #region Position Functions

        public Vector2 GetRigidbodyPosition()
        {
            return _rigidbody2D.position;
        }

        #endregion

        #region Force Functions

        public void SetGravity(float gravity)
        {
            _rigidbody2D.gravityScale = gravity;
        }

        public void ResetGravity()
        {
            _rigidbody2D.gravityScale = _previousGravity;
        }

        /// <summary>
        /// Force along world right; the next FixedUpdate still overwrites x velocity with the
        /// stored value.
        /// </summary>
        public void ApplyHorizontalForce(float horizontalForce, ForceMode2D forceMode)
        {
            _rigidbody2D.AddForce(Vector2.right * horizontalForce, forceMode);
        }

        public void ApplyVerticalForce(float verticalForce, ForceMode2D forceMode)
        {
            _rigidbody2D.AddForce(Vector2.up * verticalForce, forceMode);
        }

        public void ApplyForce(Vector2 force, ForceMode2D forceMode)
        {
            _rigidbody2D.AddForce(force, forceMode);
        }

        /// <summary>
        /// AddRelativeForce already works in local space, so the local right is given.
        /// </summary>
        public void ApplyRelativeHorizontalForce(float horizontalForce, ForceMode2D forceMode)
        {
            // AddRelativeForce already works in local space, so the local right is given.
            _rigidbody2D.AddRelativeForce(Vector2.right * horizontalForce, forceMode);
        }

        public void ApplyRelativeVerticalForce(float verticalForce, ForceMode2D forceMode)
        {
            _rigidbody2D.AddRelativeForce(Vector2.up * verticalForce, forceMode);
        }

        public void ApplyRelativeForce(Vector2 force, ForceMode2D forceMode)
        {
            _rigidbody2D.AddRelativeForce(force, forceMode);
        }

        public void ApplyForceAtPosition(Vector2 force, Vector2 forcePosition, ForceMode2D forceMode)
        {
            _rigidbody2D.AddForceAtPosition(force, forcePosition, forceMode);
        }

        #endregion

        #region Velocity Functions

        public float GetVelocityMagnitude()
        {
            return _rigidbody2D.velocity.magnitude;
        }

        /// <summary>
        /// Gets the <c>Rigidbody2D.velocity.x</c> value as saved in our own field
        /// </summary>
        public float GetHorizontalVelocity()
        {
            return _horizontalVelocity;
        }

        public float GetHorizontalVelocityFromRigidbody()
        {
            return _rigidbody2D.velocity.x;
        }

        /// <summary>
        /// Saves the horizontal velocity in our own field for FixedUpdate to apply to the <c>Rigidbody2D</c>
        /// </summary>
        public void ApplyHorizontalVelocity(float horizontalAmount)
        {
            _horizontalVelocity = horizontalAmount;
        }

        public float GetVerticalVelocity()
        {
            return _rigidbody2D.velocity.y;
        }

        public void ApplyVerticalVelocity(float verticalAmount)
        {
            // Writes the stored horizontal velocity as x together with the new y.
            _rigidbody2D.velocity = new Vector2(_horizontalVelocity, verticalAmount);
        }

        public void ResetHorizontalVelocity()
        {
            _horizontalVelocity = 0f;
        }

        public void ResetVerticalVelocity()
        {
            // Keeps the rigidbody's current x and only zeroes y.
            _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, 0f);
        }

        public void ResetVelocity()
        {
            _horizontalVelocity = 0f;
            _rigidbody2D.velocity = Vector2.zero;
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Wall jumps and wall sticks both clear the JumpAbility's remaining jump count; OnDisable
        /// removes these handlers again.
        /// </summary>
        private void RegisterEvents()
        {
            GetComponent<WallJumpAbility>().WallJumpEvent += GetComponent<JumpAbility>().ClearRemainingJumpCount;
            GetComponent<StickToWallAbility>().WallStickStarted += GetComponent<JumpAbility>().ClearRemainingJumpCount;
        }

        private void UnregisterEvents()
        {
            // Delegates made from the same method on the same instance compare equal, so these
            // removals detach the handlers added in RegisterEvents.
            GetComponent<WallJumpAbility>().WallJumpEvent -= GetComponent<JumpAbility>().ClearRemainingJumpCount;
            GetComponent<StickToWallAbility>().WallStickStarted -= GetComponent<JumpAbility>().ClearRemainingJumpCount;
        }

        private void FireCharacterStatusChangedEvent(CharacterStatus prevCharacterStatus, CharacterStatus currentCharacterStatus)
        {
            if (CharacterStatusChangedEvent != null)
            {
                CharacterStatusChangedEvent.Invoke(prevCharacterStatus, currentCharacterStatus);
            }
        }

        /// <summary>
        /// Raises the static event shared by every character; a move ability or other caller
        /// triggers it, since no status change here does.
        /// </summary>
        public void FireMoveStatusChanged(MoveStatus moveStatus)
        {
            if (MoveStatusChanged != null)
            {
                MoveStatusChanged.Invoke(moveStatus);
            }
        }

        #endregion
    }
}
