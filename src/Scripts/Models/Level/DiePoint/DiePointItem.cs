/*
 * A kill zone. When an object that reports ObjectTypes.Character enters its trigger during the
 * game cycle, it asks the game controller to kill the character with CharacterDeath.None. Its
 * collision and raycast overrides do nothing.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Models.Game.Collidable;

namespace Assets.Scripts.Models.Level.DiePoint
{
    public class DiePointItem : CollidableObject
    {
        private GameController _gameController;

        public override ObjectTypes ObjectType => ObjectTypes.DiePoint;

        private void Awake()
        {
            // The game controller is cached at Awake, so Luca.Instance must already exist when
            // this object awakes.
            _gameController = Luca.Instance.GameController;
        }

        public override void OnCollisionEnter2D(UnityEngine.Collision2D collision2D)
        {
            
        }

        public override void OnTriggerEnter2D(UnityEngine.Collider2D otherCollider2D)
        {
            // Outside GameCycle, touching the zone does nothing.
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
                        _gameController.KillCharacter(CharacterDeath.None);
                    }
                    break;
            }
        }

        #region Raycast Operations
        public override void RaycastOperations()
        {
            /* added for polymorphism operation */
        }
        #endregion

    }
}
