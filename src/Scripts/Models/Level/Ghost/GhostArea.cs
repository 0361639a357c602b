/*
 * Spawns a control-locked copy of the player's current character as a child, with the hero's
 * movement speed, jump height and jump count copied over, tints it to 0.6 alpha and then hides it.
 * While the player's character stays inside this trigger for longer than TriggerDuration seconds,
 * the copy is shown and event chains are started and restarted whenever they run out. Leaving the
 * trigger resets the timer to zero, hides the copy and clears the event chainer.
 */
using Assets.Scripts.Behaviours;
using Assets.Scripts.Behaviours.Characters;
using Assets.Scripts.Controllers.Animator.Character;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Helpers.ChainableEventSystem;
using LucaDll.Helpers.Enums;
using UnityEngine;

namespace Assets.Scripts.Models.Level.Ghost
{
    [RequireComponent(typeof(EventHolderChainer))]
    public class GhostArea : MonoBehaviour
    {
        public float TriggerDuration = 20;
        float _timer = 0;
        Collider2D _character;

        GameObject _ghost;

        EventChainer _eventChainer;
        EventHolderChainer _eventHolderChainer;

        bool _active;
        bool Active
        {
            get => _active;
            set
            {
                // Update assigns this property every frame, so the early return keeps SetActive
                // and ChainEvents from running again unless the state actually flips.
                if (Active == value) return;

                _active = value;

                _ghost.SetActive(Active);

                if (Active)
                    _eventHolderChainer.ChainEvents(true);
                else
                    _eventChainer.Clear();
            }
        }

        private void Start()
        {
            var myGhost = Instantiate(Luca.Instance.CharactersDictionary[Luca.Instance.UserData.CurrentCharacterType], transform);
            myGhost.SetControlLock(true);
            myGhost.CanMove = true;
            var hero = Luca.Instance.HeroesDictionary[Luca.Instance.UserData.CurrentCharacterType];
            myGhost.CurrentMovementSpeed = hero.FinalCharacterStats.MovementSpeed;
            myGhost.CurrentJumpHeight = hero.FinalCharacterStats.JumpHeight;
            myGhost.CurrentJumpCount = hero.FinalCharacterStats.JumpCount;
            _ghost = myGhost.gameObject;

            _eventChainer = GetComponent<EventChainer>();
            _eventHolderChainer = GetComponent<EventHolderChainer>();
            var tint = myGhost.GetComponent<CharacterTintObject>();
            // Until this delayed callback runs, the copy is visible at full color. Hiding it
            // directly here leaves _active false, so the first real activation still goes through
            // the setter.
            CoroutineController.DoAfterGivenTime(1, () =>
            {
                tint.SetColor(new Color(1, 1, 1, 0.6f));
                _ghost.SetActive(false);
            });
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only the collider of the currently controlled character is tracked; every other
            // collider that enters is ignored.
            if (other.GetComponent<BaseCharacterBehaviour>() == Luca.Instance.GameController.CurrentCharacterBehaviour)
                _character = other;
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            // Only the tracked collider leaving clears it, so other objects leaving have no
            // effect.
            if (other == _character)
                _character = null;
        }

        void Update()
        {
            // Time inside the trigger does not carry over between visits. With TriggerDuration 20,
            // the ghost shows only once the character has stayed more than 20 seconds in one stay,
            // because the comparison is strictly greater.
            if (_character) _timer += Time.deltaTime;
            else _timer = 0;

            Active = _timer > TriggerDuration;

            if (Active)
            {
                // When the chainer has no events left while the ghost is active, the chain is
                // restarted, so the sequence loops for as long as the character stays.
                if (_eventChainer.RemainingEvents <= 0)
                {
                    _eventHolderChainer.ChainEvents(true);
                }
            }
        }
    }
}
