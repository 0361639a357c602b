/*
 * A pooled particle item that only names its object "Jump Particle" when instantiated.
 */
namespace Assets.Scripts.Models.Particle.ParticleItem
{
    public class JumpParticleItem : BaseParticleItem
    {
        public override void InstantiateItem()
        {
            transform.name = "Jump Particle";
        }
    }
}
