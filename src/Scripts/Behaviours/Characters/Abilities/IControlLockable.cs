/*
 * Exposes a settable flag; JumpAbility ignores jump presses while it is set.
 */
namespace Assets.Scripts.Behaviours.Characters.Abilities
{
    public interface IControlLockable
    {
        bool ControlLock { get; set; }
    }
}
