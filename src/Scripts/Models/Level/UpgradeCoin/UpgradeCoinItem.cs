/*
 * A one-time pickup tied to a CharacterAbilityType. When an object that reports
 * ObjectTypes.Character enters its trigger during the game cycle, the pickup marks itself taken,
 * which turns off its collider and fades its sprite to 0.4 alpha. It then shows its particle
 * object, asks the skill tutorial controller to show the tutorial for its ability, and hides the
 * particle again through a delayed callback. Unlike the regular coin, it does not touch any coin
 * count, play audio or register with the level.
 */
using Assets.Scripts.Behaviours.Characters.LucaCharacter;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Game.Collidable;
using UnityEngine;

namespace Assets.Scripts.Models.Level.UpgradeCoin
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class UpgradeCoinItem : CollidableObject
    {
        public CharacterAbilityTypes CharacterAbilityType;

        private const float TakenOpacity = 0.4f;
        public GameObject UpgradeCoinParticle;

        [HideInInspector]
        public bool IsActive;

        private GameController _gameController;
        /// <summary>
        /// The sprite renderer is read from this same GameObject in Awake, not assigned in the
        /// inspector.
        /// </summary>
        private SpriteRenderer SpriteRendererCoin;
        private CircleCollider2D _circleCollider2D;
        private Color _enabledCoinColor;
        private Color _disabledCoinColor;
        private ObjectTypes _objectType;

        public override ObjectTypes ObjectType => _objectType;

        private void Awake()
        {
            _gameController = Luca.Instance.GameController;
            _circleCollider2D = GetComponent<CircleCollider2D>();
            SpriteRendererCoin = GetComponent<SpriteRenderer>();
            // The sprite's authored color, alpha included, becomes the enabled color, and the
            // disabled color is that same color at 0.4 alpha.
            _enabledCoinColor = SpriteRendererCoin.color;
            _disabledCoinColor = _enabledCoinColor;
            _disabledCoinColor.a = TakenOpacity;

            ResetVariables();
        }

        #region OnCollisionEnter2D & OnTriggerEnter2D
        public override void OnCollisionEnter2D(Collision2D collision2D)
        {

        }

        public override void OnTriggerEnter2D(Collider2D otherCollider2D)
        {
            if (GameController.CurrentGameState != GameStates.GameCycle)
                return;


            var collidable = otherCollider2D.transform.GetComponent<ICollidable>();

            if (collidable == null)
                return;

            var collidableObjectType = collidable.ObjectType;

            switch (collidableObjectType)
            {
                case ObjectTypes.Character:
                    {
                        // The collider is turned off first, so this pickup fires only once until
                        // SetCoinStatus(true) is called.
                        SetCoinStatus(false);
                        UpgradeCoinParticle.SetActive(true);
                        _gameController.SkillTutorialController.ShowTutorial(CharacterAbilityType);
                        // Passing 3 to DoAfterGivenTime schedules the particle object to be hidden
                        // again after that delay.
                        CoroutineController.DoAfterGivenTime(3, () => { UpgradeCoinParticle.SetActive(false); });
                    }
                    break;
            }
        }

        #endregion

        public void SetCoinStatus(bool isActive)
        {
            IsActive = isActive;

            _circleCollider2D.enabled = isActive;
            SpriteRendererCoin.color = isActive ? _enabledCoinColor : _disabledCoinColor;
        }

        private void ResetVariables()
        {
            SpriteRendererCoin.color = _enabledCoinColor;
            SetCoinStatus(true);
        }

        #region Raycast Operations
        public override void RaycastOperations()
        {
            /* added for polymorphism operation */
        }
        #endregion

    }
}
