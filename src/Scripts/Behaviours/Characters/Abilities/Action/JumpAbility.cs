using Assets.Scripts.Controllers.Audio;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    /// <summary>
    /// "Jump" on the ground jumps with the character's CurrentJumpHeight; in the air further
    /// presses jump again while double jump is allowed, CurrentJumpCount jumps in all. Landing, a
    /// wall jump and a wall stick restore the count.
    /// </summary>
    public class JumpAbility : BaseAbility, IControlLockable
    {
        private int _remainingJumpCount;

        /// <summary>
        /// Starts true like every ability state, which only reports later changes.
        /// </summary>
        public bool CanDoubleJump { get; set; } = true;

        public bool ControlLock { get; set; }

        protected override void Update()
        {
            if (!_baseCharacterBehaviour.CanMove)
            {
                return;
            }

            var isOnGround = _baseCharacterBehaviour.CollidableCharacter.IsOnGround;
            // Not while rising, because the ground check still touches for a few frames after a
            // jump.
            if (isOnGround && _baseCharacterBehaviour.GetVerticalVelocity() <= 0)
            {
                ClearRemainingJumpCount();
            }

            if (ControlLock || !_playerInput.GetButtonDown("Jump"))
            {
                return;
            }

            if (isOnGround)
            {
                _remainingJumpCount = _baseCharacterBehaviour.CurrentJumpCount - 1;
                _baseCharacterBehaviour.ApplyVerticalVelocity(_baseCharacterBehaviour.CurrentJumpHeight);
                LucaAudioController.Instance.PlayFirstJumpAudio();
            }
            else if (CanDoubleJump && _remainingJumpCount > 0)
            {
                _remainingJumpCount--;
                _baseCharacterBehaviour.ApplyVerticalVelocity(_baseCharacterBehaviour.CurrentJumpHeight);
                LucaAudioController.Instance.PlayDoubleJumpAudio();
            }
        }

        public void ClearRemainingJumpCount()
        {
            _remainingJumpCount = _baseCharacterBehaviour.CurrentJumpCount;
        }
    }
}
