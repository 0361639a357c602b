/*
 * Spawns pooled barrels at a fixed interval while the game is not paused. Each barrel starts at
 * the Container's position and heads along the spawner's negative right axis, and barrels come
 * back through DestroyBarrel.
 */
using Assets.Arche.ArcheSpawnManager;
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Models.Game.Collidable.Barrel
{
    public class BarrelSpawn : ArcheSpawn<Barrel>
    {
        public GameObject BarrelPrefab;

        [Space(10)]
        public float Rate;
        private float _timer;

        private void Update()
        {
            if (GameController.IsGamePaused) return;

            _timer += Time.deltaTime;

            // Subtracting Rate keeps the leftover time: with Rate 2 and the timer at 2.1, a barrel
            // spawns and 0.1 carries over. At most one barrel spawns per frame.
            if (_timer <= Rate) return;

            _timer -= Rate;

            if (BarrelPrefab)
            {
                CreateBarrel(BarrelPrefab, Container.position, -transform.right);
            }
        }

        public Barrel CreateBarrel(GameObject barrel, Vector2 position, Vector2 direction)
        {
            var spawnBarrel = GetItem(barrel, "Barrel", 1, false);

            spawnBarrel.ResetVariables(position, direction);

            return spawnBarrel;
        }

        public void DestroyBarrel(Barrel barrel)
        {
            RecycleItem(barrel);
        }
    }
}
