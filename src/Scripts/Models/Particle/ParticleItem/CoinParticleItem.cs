/*
 * A pooled particle item with its own empty OnEnable that names its object "Coin Particle" when
 * instantiated.
 */
namespace Assets.Scripts.Models.Particle.ParticleItem
{
    public class CoinParticleItem : BaseParticleItem
    {
        private void OnEnable()
        {
        }

        public override void InstantiateItem()
        {
            transform.name = "Coin Particle";
        }
    }
}
