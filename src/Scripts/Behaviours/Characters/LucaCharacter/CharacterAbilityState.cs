/*
 * Holds an on or off flag for one ability and raises StateChangedEvent with that ability only when
 * the flag actually changes; the constructor sets the starting flag without raising it.
 */
using Assets.Scripts.Behaviours.Characters.Abilities;

namespace Assets.Scripts.Behaviours.Characters.LucaCharacter
{
    public class CharacterAbilityState
    {
        private bool _state;

        private BaseAbility _baseAbility;

        /// <summary>
        /// The contravariant parameter lets a handler for a base type subscribe to an event for a
        /// derived type.
        /// </summary>
        public delegate void CharacterAbilityStateChanged<in T>(T item, bool state);

        public event CharacterAbilityStateChanged<BaseAbility> StateChangedEvent;

        public CharacterAbilityState(BaseAbility baseAbility, bool startingState)
        {
            _baseAbility = baseAbility;
            _state = startingState;
        }

        public bool State
        {
            get => _state;
            set
            {
                // Assigning the same value returns early, so subscribers see only real changes.
                if (State == value)
                {
                    return;
                }

                _state = value;
                if (StateChangedEvent != null)
                {
                    StateChangedEvent.Invoke(_baseAbility, State);
                }
            }
        }

        public BaseAbility GetBaseAbility()
        {
            return _baseAbility;
        }
    }
}
