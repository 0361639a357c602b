/*
 * A pooled particle item that declares its own empty OnEnable and names its object "Check Point
 * Particle" when instantiated.
 */
namespace Assets.Scripts.Models.Particle.ParticleItem
{
    public class CheckPointParticleItem : BaseParticleItem
    {
        private void OnEnable()
        {
        }

        public override void InstantiateItem()
        {
            transform.name = "Check Point Particle";
        }
    }
}
