/*
 * Shows or hides an ability button depending on whether the current character's conditional
 * ability can be performed. Update polls CanPerform each frame and writes it into State, and the
 * State setter acts only on a change. It cancels running tweens, then animates scale and alpha:
 * popping in from 1.5 down to 1, or shrinking to 0.5 while fading to 0.1. When the tween
 * completes, the button ends up inactive if State is false.
 */
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Behaviours.Characters.Abilities;
using UnityEngine;
using UnityEngine.UI;
using LucaCharacter = Assets.Scripts.Behaviours.Characters.LucaCharacter;

namespace Assets.Scripts.Controllers.UI
{
    public class ConditionalAbilityButtonController : MonoBehaviour
    {
        public LucaCharacter.CharacterAbilityTypes AbilityType;
        /// <summary>
        /// Defaults to false, which is why Awake sets true first: assigning false alone would hit
        /// the equality early return and skip the hide.
        /// </summary>
        private bool _state;
        private Graphic _button;

        private IConditionalAbility _conditionalAbility;

        private const float AnimateInDuration = 0.25f;
        private const float AnimateOutDuration = 0.25f;

        #region Properties
        private bool State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;

                // Stops any scale or alpha tween still running from the previous state change
                // before starting new ones.
                LeanTween.cancel(_button.gameObject);
                LeanTween.cancel(_button.transform as RectTransform);

                // Starting scale is 1.5 when appearing, which then shrinks to 1, and 1 when
                // disappearing, which then shrinks to 0.5.
                _button.transform.localScale = (State ? 1.5f : 1f) * Vector3.one;

                if (_state)
                {
                    _button.gameObject.SetActive(true);
                }

                LeanTween.scale(_button.gameObject, (State ? 1f : 0.5f) * Vector3.one, State ? AnimateInDuration : AnimateOutDuration)
                .setOnComplete((obj) =>
                {
                    // On completion the scale goes back to 1 and the active state follows State as
                    // it is at that moment.
                    _button.transform.localScale = Vector3.one;
                    _button.gameObject.SetActive(State);
                });

                LeanTween.alpha(_button.transform as RectTransform, State ? 1f : 0.1f, State ? AnimateInDuration : AnimateOutDuration);
            }
        }

        private IConditionalAbility ConditionalAbility
        {
            get
            {
                // Resolved lazily from the current character. It stays null and is tried again on
                // later calls while there is no character, or while that character's ability
                // script for AbilityType is not an IConditionalAbility.
                if (_conditionalAbility == null)
                {
                    _conditionalAbility = null;
                    var character = Luca.Instance.GameController.CurrentCharacterBehaviour;
                    if (character)
                    {
                        _conditionalAbility = character.GetAbilityScript(AbilityType) as IConditionalAbility;
                    }
                }

                return _conditionalAbility;
            }
        }
        #endregion

        private void Awake()
        {
            _button = GetComponentInChildren<Graphic>();
            // Toggling true then false runs the hide path once, so the button starts out inactive.
            State = true;
            State = false;
        }

        private void Update()
        {
            if (ConditionalAbility != null)
            {
                State = ConditionalAbility.CanPerform;
            }
        }
    }
}
