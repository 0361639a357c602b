/*
 * Pooled obstacle that rolls out of its BarrelSpawn, ends its run when its lifetime expires, and
 * kills the character it hits during the game cycle. The spawner calls ResetVariables to set
 * lifetime, direction and position and to activate it. OnEnable then clears leftover velocity,
 * FixedUpdate eases velocity toward the target, and Update counts down the lifetime. Both expiry
 * and a kill hand the barrel back to the spawner for reuse.
 */
using System;
using Assets.Arche.ArcheSpawnManager;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using LucaDll.Helpers.Enums;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Models.Game.Collidable.Barrel
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Barrel : ArcheSpawnItem, ICollidable
    {
        public float Speed;
        public float Acceleration;
        public float Lifetime;

        private GameController _gameController;
        private BarrelSpawn _barrelSpawn;
        private Rigidbody2D _rigidbody;

        private float _remainingLifetime;
        private Vector2 _direction;

        private AudioSource _audioSource;
        
        public ObjectTypes ObjectType => ObjectTypes.Obstacle;

        public LucaDll.Helpers.Enums.ObstacleTypes ObstacleType { get; set; }
        public int ObstacleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public CharacterDeath DeathType => CharacterDeath.Barrel;

        private void Awake()
        {
            ObstacleId = (int)LucaDll.Helpers.Enums.ObstacleTypes.Barrel;
            ObstacleType = LucaDll.Helpers.Enums.ObstacleTypes.Barrel;
            Name = @"Barrel";
            Description = @"This is Barrel";

            _gameController = Luca.Instance.GameController;
            // The barrel must sit under a BarrelSpawn in the hierarchy, because Update and
            // KillCharacter call it.
            _barrelSpawn = GetComponentInParent<BarrelSpawn>();

            _rigidbody = GetComponent<Rigidbody2D>();

            // The AudioSource is optional; without one, the impact sound is skipped.
            if (GetComponent<AudioSource>() != null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
        }

        private void OnEnable()
        {
            // Clears the velocity that a reused barrel kept from its last run.
            _rigidbody.velocity = Vector2.zero;
        }

        private void Update()
        {
            _remainingLifetime -= Time.deltaTime;
            if (_remainingLifetime <= 0)
            {
                _barrelSpawn.DestroyBarrel(this);
            }

            // The impact effect is requested on every frame the barrel moves upward, such as after
            // a bounce.
            if (_rigidbody.velocity.y > 0 && _audioSource != null)
            {
                LucaAudioController.Instance.PlayBarrelImpactEffect(_audioSource);
            }
        }

        private void FixedUpdate()
        {
            // Direction is normalised, so Speed alone sets the target. With Acceleration 10 and a
            // 0.02 s step, velocity changes by at most 0.2 per step and reaches Speed 5 from rest
            // in 25 steps.
            _rigidbody.velocity = Vector2.MoveTowards(_rigidbody.velocity, _direction.normalized * Speed, Acceleration * Time.fixedDeltaTime);
        }

        private void OnCollisionEnter2D(Collision2D collision2D)
        {
            // Touches outside the game cycle never kill, as with the other collidables.
            if (GameController.CurrentGameState != GameStates.GameCycle)
                return;

            var collidable = collision2D.transform.GetComponent<ICollidable>();

            if (collidable != null && collidable.ObjectType == ObjectTypes.Character)
            {
                KillCharacter();
            }
        }

        public override void InstantiateItem()
        {
            // Names the instance from its item name and pool index, for example Barrel_3.
            transform.name = $"{ItemName}_{Index}";
        }

        public void ResetVariables(Vector2 position, Vector2 direction)
        {
            _remainingLifetime = Lifetime;
            _direction = direction;

            transform.position = position;

            gameObject.SetActive(true);
        }

        public void KillCharacter()
        {
            // Reports the death first, then returns the barrel to the pool.
            _gameController.KillCharacter(DeathType);
            _barrelSpawn.DestroyBarrel(this);
        }
    }
}
