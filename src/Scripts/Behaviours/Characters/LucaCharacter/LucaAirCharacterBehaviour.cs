/*
 * Air variant of the character that adds nothing to the base stat reset.
 */
namespace Assets.Scripts.Behaviours.Characters.LucaCharacter
{
    public class LucaAirCharacterBehaviour : BaseCharacterBehaviour
    {
        public override void ResetStats()
        {
            base.ResetStats();
        }
    }
}
