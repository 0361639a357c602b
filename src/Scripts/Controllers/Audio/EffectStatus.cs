/*
 * The effect channel's switch; On comes first, so it is the default.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum EffectStatus
    {
        On,
        Off
    }
}
