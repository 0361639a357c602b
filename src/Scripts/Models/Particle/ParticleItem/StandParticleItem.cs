/*
 * A pooled particle item that only names its object "Stand Particle" when instantiated.
 */
namespace Assets.Scripts.Models.Particle.ParticleItem
{
    public class StandParticleItem : BaseParticleItem
    {
        public override void InstantiateItem()
        {
            transform.name = "Stand Particle";
        }
    }
}
