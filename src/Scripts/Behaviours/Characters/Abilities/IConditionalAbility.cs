/*
 * Exposes a read-only flag telling whether an ability can be performed now.
 */
namespace Assets.Scripts.Behaviours.Characters.Abilities
{
    public interface IConditionalAbility
    {
        bool CanPerform { get; }
    }
}
