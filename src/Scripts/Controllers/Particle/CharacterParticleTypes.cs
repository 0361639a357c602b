/*
 * Declares no members, so no named value exists to pass.
 */
namespace Assets.Scripts.Controllers.Particle
{
    public enum CharacterParticleTypes
    {
    }
}
