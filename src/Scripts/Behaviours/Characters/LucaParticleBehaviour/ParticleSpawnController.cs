using Assets.Scripts.Controllers.Common;
using Assets.Scripts.Models.Particle.ParticleItem;
using Assets.Scripts.Models.Particle.ParticleSpawn;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Characters.LucaParticleBehaviour
{
    /// <summary>
    /// Hands out pooled particles and returns them to their pool.
    /// </summary>
    public class ParticleSpawnController : MonoBehaviour
    {
        public CoinParticleSpawn CoinParticleSpawn;

        /// <summary>
        /// Places a pooled coin particle at the position with the given scale. The particle is not
        /// parented, so it outlives the coin's level until it is recycled; like direction, parent
        /// is not used.
        /// </summary>
        public CoinParticleItem GetCoinParticle(Transform parent, Vector2 position, Vector2 direction, Vector3 scale)
        {
            var coinParticleItem = (CoinParticleItem)CoinParticleSpawn.GetParticle(position, direction);
            coinParticleItem.transform.localScale = scale;

            return coinParticleItem;
        }

        /// <summary>
        /// Returns the particle to the pool after delaySeconds of game time.
        /// </summary>
        public void RecycleCoinParticle(CoinParticleItem coinParticleItem, float delaySeconds)
        {
            CoroutineController.DoAfterGivenTime(delaySeconds, () => CoinParticleSpawn.DestroyParticle(coinParticleItem));
        }
    }
}
