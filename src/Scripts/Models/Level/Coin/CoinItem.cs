/*
 * A collectible coin that caches the current level controller and registers itself with that
 * level's environment objects controller when it awakes. When an object that reports
 * ObjectTypes.Character enters its trigger during the game cycle, the coin plays the collect
 * sound, spawns a coin particle, adds one to the level's collected-coin count and switches itself
 * to the taken state. Being taken turns off the circle collider and fades the sprite to 0.4 alpha
 * instead of hiding it. ResetCoinItem lets a controller switch the coin on or off again, and it
 * takes one back off the count when a taken coin comes back.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Level;
using Assets.Scripts.Controllers.Level.LevelPart;
using Assets.Scripts.Helpers.Common;
using Assets.Scripts.Models.Game.Collidable;
using UnityEngine;

namespace Assets.Scripts.Models.Level.Coin
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class CoinItem : CollidableObject
    {
        /// <summary>
        /// Alpha given to a taken coin, so it stays visible but faded.
        /// </summary>
        private const float TakenOpacity = 0.4f;

        [HideInInspector]
        public bool IsActive;

        public int CoinId;
        public SpriteRenderer SpriteRendererCoin;
        private LevelController _levelController;
        private CircleCollider2D _circleCollider2D;
        private int _currentLevelId;
        private Color _enabledCoinColor;
        private Color _disabledCoinColor;

        public override ObjectTypes ObjectType => ObjectTypes.Coin;
        private Assets.Scripts.Models.Particle.ParticleItem.CoinParticleItem _coinParticleItem;

        private void Awake()
        {
            _levelController = Luca.Instance.GameController.CurrentLevelController;
            _circleCollider2D = GetComponent<CircleCollider2D>();

            // Color values must be the same from beginning! So reset color with same alpha values.
            SpriteRendererCoin.color = new Color(
                SpriteRendererCoin.color.r,
                SpriteRendererCoin.color.g,
                SpriteRendererCoin.color.b,
                1f); // 1f = set alpha fully

            // The enabled color keeps full alpha, and the disabled color is the same RGB at 0.4
            // alpha; for example, (1, 0.8, 0, 1) becomes (1, 0.8, 0, 0.4).
            _enabledCoinColor = SpriteRendererCoin.color;
            _disabledCoinColor = _enabledCoinColor;
            _disabledCoinColor.a = TakenOpacity;

            // This must run after the collider and both colors are cached, because SetCoinStatus
            // uses all three.
            ResetVariables();

            _levelController.EnvironmentObjectsController.RegisterCoinItem(this);

            var animator = GetComponentInChildren<Animator>();
            // CullCompletely stops the child animator entirely while its renderers are off-screen.
            if (animator) animator.cullingMode = AnimatorCullingMode.CullCompletely;
        }

        private void OnEnable()
        {
            _currentLevelId = _levelController.LevelId;
        }

        #region OnCollisionEnter2D & OnTriggerEnter2D
        public override void OnCollisionEnter2D(Collision2D collision2D)
        {
        }

        public override void OnTriggerEnter2D(Collider2D otherCollider2D)
        {
            // Hits only count while the game is in GameCycle, so nothing is collected in other
            // states.
            if (GameController.CurrentGameState != GameStates.GameCycle)
                return;


            // Only the other collider's own GameObject is searched, and objects without an
            // ICollidable are ignored.
            var collidable = otherCollider2D.transform.GetComponent<ICollidable>();

            if (collidable == null)
                return;

            var collidableObjectType = collidable.ObjectType;

            switch (collidableObjectType)
            {
                case ObjectTypes.Character:
                    {
                        LucaAudioController.Instance.PlayCoinCollectAudio();
                        // The particle is placed at the coin's position and handed straight to
                        // RecycleCoinParticle with 3, so the field holds only the most recent
                        // particle.
                        _coinParticleItem = Luca.Instance.GameController.ParticleSpawnController.GetCoinParticle(transform, transform.position, Vector2.zero, Vector3.one);
                        Luca.Instance.GameController.ParticleSpawnController.RecycleCoinParticle(_coinParticleItem, 3);
                        _levelController.SetCollectedCoinCount(1);
                        // Turning the collider off here stops a second trigger from counting the
                        // same coin twice.
                        SetCoinStatus(false);
                    }
                    break;
            }
        }
        #endregion

        #region Raycast Operations
        public override void RaycastOperations()
        {
            /* added for polymorphism operation */
        }
        #endregion

        private void ResetVariables()
        {
            transform.name = string.Format("CoinItem-{0}", CoinId);

            SpriteRendererCoin.color = _enabledCoinColor;
            SetCoinStatus(true);
        }

        public void SetCoinStatus(bool isActive)
        {
            IsActive = isActive;

            _circleCollider2D.enabled = isActive;
            SpriteRendererCoin.color = isActive ? _enabledCoinColor : _disabledCoinColor;
        }

        public virtual void ResetCoinItem(RegisterEnvObjActivenessArgs registerEnvObjActivenessArg)
        {
            // The count changes only when a taken coin is switched back on, for example after the
            // level resets. In that case it passes -1, which offsets the 1 passed on pickup; an
            // active coin set active again leaves the count unchanged.
            if (!IsActive && registerEnvObjActivenessArg.IsActive)
                _levelController.SetCollectedCoinCount(-1);

            SetCoinStatus(registerEnvObjActivenessArg.IsActive);
        }

        public virtual void RegisterToEnvironmentObjects()
        {
            // Unlike the Awake registration, this call also passes the current position and
            // whether the coin is still uncollected.
            _levelController.EnvironmentObjectsController.RegisterCoinItem(this, transform.position, IsActive);
        }
    }
}
