/*
 * Tracks what surrounds a character for its movement code. During the game cycle, each Update
 * probes with overlap circles and boxes placed at child transforms and sets flags for ground,
 * wall, obstacle ahead, loop-roll ground and frictionless ground. The flags are cleared whenever
 * the object is enabled. While the character touches a collider on the loop-roll layer, its
 * rotation is matched to the contact's surface normal, and it returns to upright when that contact
 * ends.
 */
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Models.Game.Collidable
{
    public class CollidableCharacter : CollidableObject
    {
        [HideInInspector]
        public bool IsOnGround;

        [HideInInspector]
        public bool IsFrontSideOnGround;

        [HideInInspector]
        public bool IsBackSideOnGround;

        [HideInInspector]
        public bool IsBackBottomSideOnGround;

        [HideInInspector]
        public bool IsFrontSideOnObstacle;

        [HideInInspector]
        public bool IsOnWall;

        [HideInInspector]
        public bool IsOnLoopRollGround;

        [HideInInspector]
        public bool IsOnFrictionlessGround;

        public Transform CenterTransform;
        public Transform TopTransform;
        public Transform BottomTransform;
        public Transform FrontTransform;
        public Transform BackTransform;
        public Transform BackBottomTransform;

        private Behaviours.Characters.BaseCharacterBehaviour _baseCharacterBehaviour;
        private CircleCollider2D _circleCollider2D;

        /// <summary>
        /// Layer bit masks. This one combines layer 0 with the obstacle, ground, wall, frictionless
        /// and loop-roll bits below (1 + 1024 + 2048 + 4096 + 8192 + 16384).
        /// </summary>
        private readonly LayerMask _allGroundCheckLayersMask = 31745;
        /// <summary>
        /// Layer 0 plus the ground and wall bits (1 + 2048 + 4096), used for the front and back
        /// side checks.
        /// </summary>
        private readonly LayerMask _specificGroundCheckLayersMask = 6145;
        private readonly LayerMask _obstacleLayerMask = 1024;
        private readonly LayerMask _groundLayerMask = 2048;
        private readonly LayerMask _wallLayerMask = 4096;
        private readonly LayerMask _frictionlessGroundLayerMask = 8192;
        private readonly LayerMask _loopRollGroundLayerMask = 16384;

        /// <summary>
        /// Box sizes are width by height; this is a flat 0.5 x 0.25 box under the feet or at the
        /// back-bottom point.
        /// </summary>
        private readonly Vector2 _verticalCheckVectorSize = new Vector2(0.5f, 0.25f);
        private readonly Vector2 _horizontalCheckVectorSize = new Vector2(0.4f, 0.5f);
        /// <summary>
        /// Wider than the side check size, and used only for the obstacle-ahead probe.
        /// </summary>
        private readonly Vector2 _horizontalObstacleCheckVectorSize = new Vector2(0.6f, 0.5f);

        /// <summary>
        /// Radius of the small front and back circles. The larger radius below covers the whole
        /// character for the loop-roll probe.
        /// </summary>
        private readonly float _radius = 0.15f;
        private readonly float _radiusCharacterSize = 0.5f;

        /// <summary>
        /// This is a layer index, not a mask; it matches the 16384 mask bit (1 &lt;&lt; 14).
        /// </summary>
        private readonly int _loopRollGroundLayer = 14;
        private ContactPoint2D[] _contactsCache;

        public override ObjectTypes ObjectType => ObjectTypes.Character;

        private void Awake()
        {
            _baseCharacterBehaviour = transform.GetComponent<Behaviours.Characters.BaseCharacterBehaviour>();
            _circleCollider2D = transform.GetComponent<CircleCollider2D>();
            // One-slot buffer reused on every physics step, so only the first contact is read and
            // nothing is allocated per call.
            _contactsCache = new ContactPoint2D[1];
        }

        private void OnEnable()
        {
            // Clears stale flags from a previous activation before the next probe.
            ResetVariables();
        }

        private void Update()
        {
            RaycastOperations();
        }

        private void ResetVariables()
        {
            IsOnGround = false;
            IsFrontSideOnGround = false;
            IsBackSideOnGround = false;
            IsBackBottomSideOnGround = false;
            IsFrontSideOnObstacle = false;
            IsOnWall = false;
            IsOnLoopRollGround = false;
            IsOnFrictionlessGround = false;
        }

        private void OnCollisionStay2D(Collision2D collision2D)
        {
            // Ignored outside the game cycle and for every layer except loop-roll ground.
            if (GameController.CurrentGameState != GameStates.GameCycle || collision2D.gameObject.layer != _loopRollGroundLayer) return;

            Quaternion quaternion = _baseCharacterBehaviour.GetQuaternion();

            // GetContacts fills at most the buffer's single slot.
            collision2D.GetContacts(_contactsCache);

            var targetQuaternion = Quaternion.FromToRotation(Vector2.up, _contactsCache[0].normal); //We received it from target Point that player stay.

            var angle = Quaternion.Angle(quaternion, targetQuaternion); //Bunu, Owndan gelen bir açı ile büyüklüğünü karşılaştırdığın zaman, hangi bir state olduğuna karar verebilirsin.

            // An upright character meeting a wall whose normal points left gets a 90° angle and
            // adopts it. A normal pointing down is 180° away, so the current rotation is kept.
            if (angle < 100)
            {
                quaternion = targetQuaternion;
            }

            // Applied in both cases, with either the new or the unchanged rotation.
            _baseCharacterBehaviour.ApplyQuaternion(quaternion);
        }

        private void OnCollisionExit2D(Collision2D collision2D)
        {
            if (GameController.CurrentGameState != GameStates.GameCycle || collision2D.gameObject.layer != _loopRollGroundLayer) return;

            Quaternion quaternion = Quaternion.identity;

            // Leaving a loop-roll collider snaps the character back upright.
            _baseCharacterBehaviour.ApplyQuaternion(quaternion);
        }

        public override void OnCollisionEnter2D(Collision2D collision2D)
        {
            if (GameController.CurrentGameState != GameStates.GameCycle) return;

            ICollidable collidable = collision2D.transform.GetComponent<ICollidable>();

            if (collidable == null || collidable.ObjectType != ObjectTypes.Obstacle)
            {
                return;
            }
        }

        public override void OnTriggerEnter2D(Collider2D otherCollider2D)
        {
            if (GameController.CurrentGameState != GameStates.GameCycle) return;

            ICollidable collidable = otherCollider2D.transform.GetComponent<ICollidable>();

            if (collidable == null || collidable.ObjectType != ObjectTypes.Obstacle)
            {
                return;
            }
        }

        /// <summary>
        /// Performs multiple and repetitive ray and caster operations.
        /// </summary>
        public override void RaycastOperations()
        {
            //Checks if Game State is not equal GameCycle and exit.
            if (GameController.CurrentGameState != GameStates.GameCycle) return;


            //Checks if the character is on the wall.
            IsOnWall = Physics2D.OverlapCircle(FrontTransform.position, _radius, _wallLayerMask) != null ? true : false;

            //Checks if the character is on the ground.
            IsOnGround = Physics2D.OverlapBox(BottomTransform.position, _verticalCheckVectorSize, 0, _allGroundCheckLayersMask) != null ? true : false;
            // The side circles test only layer 0, ground and wall, so obstacle, frictionless and
            // loop-roll colliders don't count here.
            IsFrontSideOnGround = Physics2D.OverlapCircle(FrontTransform.position, _radius, _specificGroundCheckLayersMask) != null ? true : false;
            IsBackSideOnGround = Physics2D.OverlapCircle(BackTransform.position, _radius, _specificGroundCheckLayersMask) != null ? true : false;

            IsBackBottomSideOnGround = Physics2D.OverlapBox(BackBottomTransform.position, _verticalCheckVectorSize, 0, _allGroundCheckLayersMask) != null ? true : false;
            // Uses the wider 0.6 box at the front point and matches only the obstacle layer.
            IsFrontSideOnObstacle = Physics2D.OverlapBox(FrontTransform.position, _horizontalObstacleCheckVectorSize, 0, _obstacleLayerMask) != null ? true : false;

            // Covers the whole character with radius 0.5 rather than a single contact point.
            IsOnLoopRollGround = Physics2D.OverlapCircle(CenterTransform.position, _radiusCharacterSize, _loopRollGroundLayerMask) != null ? true : false;
            
            // Same box as IsOnGround. Because the ground mask includes the frictionless bit, both
            // flags are true on frictionless ground.
            IsOnFrictionlessGround = Physics2D.OverlapBox(BottomTransform.position, _verticalCheckVectorSize, 0,
                _frictionlessGroundLayerMask) != null ? true : false;
        }

        /// <summary>
        /// Editor outlines of the probe shapes at their points.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.DrawWireSphere(CenterTransform.position, _radiusCharacterSize);
            Gizmos.DrawWireCube(BottomTransform.position, _verticalCheckVectorSize);
            Gizmos.DrawWireCube(FrontTransform.position, _horizontalCheckVectorSize);
            Gizmos.DrawWireCube(BackTransform.position, _horizontalCheckVectorSize);
            Gizmos.DrawWireCube(BackBottomTransform.position, _verticalCheckVectorSize);

            Gizmos.DrawWireSphere(TopTransform.position, _radius);
            Gizmos.DrawWireSphere(FrontTransform.position, _radius);
            Gizmos.DrawWireSphere(BackTransform.position, _radius);
        }
    }
}
