/*
 * A pool of BaseParticleItem. GetParticle takes an item made from ParticlePrefab under the name
 * "Particle" and places it at the given position. DestroyParticle does not destroy anything; it
 * hands the item back to the pool through RecycleItem.
 */
using Assets.Solrivan.SolrivanSpawnManager;
using Assets.Scripts.Models.Particle.ParticleItem;
using UnityEngine;

namespace Assets.Scripts.Models.Particle.ParticleSpawn
{
    public class BaseParticleSpawn : SolrivanSpawn<BaseParticleItem>
    {
        public GameObject ParticlePrefab;

        public BaseParticleItem GetParticle(Vector2 position, Vector2 direction)
        {
            var particle = GetItem(ParticlePrefab, "Particle");
            particle.transform.position = position;

            return particle;
        }

        public void DestroyParticle(BaseParticleItem particleItem)
        {
            RecycleItem(particleItem);
        }
    }
}
