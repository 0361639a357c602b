/*
 * Base for character abilities. In Awake each one caches the game controller, the
 * BaseCharacterBehaviour on the same object and the Rewired player, and subclasses override Update
 * or FixedUpdate. SetRelatedPhysics lets an ability switch its RelatedAbilities off while it runs
 * and back on afterwards.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Characters.Abilities.Action;
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Input;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Characters.Abilities
{
    [RequireComponent(typeof(BaseCharacterBehaviour))]
    public abstract class BaseAbility : MonoBehaviour
    {
        public BaseAbility[] RelatedAbilities;
        
        protected GameController _gameController;
        protected BaseCharacterBehaviour _baseCharacterBehaviour;
        protected Rewired.Player _playerInput;
        
        // Constant Methods
        // ---------------------------------------
        
        protected virtual void Awake()
        {
            _gameController = Luca.Instance.GameController;
            _baseCharacterBehaviour = transform.GetComponent<BaseCharacterBehaviour>();
            _playerInput = InputController.Instance.PlayerInput;
        }

        protected virtual void Update()
        {

        }

        protected virtual void FixedUpdate()
        {

        }
        
        // ---------------------------------------

        protected virtual void SetRelatedPhysics(bool isEnabled)
        {   
            foreach (var relatedPhysic in RelatedAbilities)
            {
                // Finds the state entry whose ability is this one; when none exists, the ability
                // counts as allowed.
                var relatedCharacterPhysicState = _baseCharacterBehaviour.AbilityStates.Values.ToList().Find(abs => abs.GetBaseAbility() == relatedPhysic);
                // A JumpAbility follows isEnabled directly, and only its double jump is tied to
                // the state; any other ability stays off while its state is false, even when
                // isEnabled is true.
                if (relatedPhysic is JumpAbility)
                {
                    relatedPhysic.enabled = isEnabled;
                    ((JumpAbility) relatedPhysic).CanDoubleJump = relatedCharacterPhysicState == null || relatedCharacterPhysicState.State;
                }
                else
                {
                    relatedPhysic.enabled = (relatedCharacterPhysicState == null || relatedCharacterPhysicState.State) && isEnabled;
                }
            }
        }
    }
}
