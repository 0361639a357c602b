using System;
using BaseAbility = Assets.Scripts.Behaviours.Characters.Abilities.BaseAbility;

namespace Assets.Scripts.Behaviours.Characters.Abilities.Action
{
    /// <summary>
    /// Holding "LookAround" raises LookAroundStateChanged(true); letting go raises false.
    /// </summary>
    public class LookAroundAbility : BaseAbility
    {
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
        }

        private void FireLookAroundStateChanged(bool isLookingAround)
        {
            LookAroundStateChanged?.Invoke(isLookingAround);
        }
    }
}
