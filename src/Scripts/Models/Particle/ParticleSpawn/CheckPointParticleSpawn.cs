/*
 * A separate component type that inherits all of BaseParticleSpawn's pooling unchanged.
 */
namespace Assets.Scripts.Models.Particle.ParticleSpawn
{
    public class CheckPointParticleSpawn : BaseParticleSpawn
    {
    }
}
