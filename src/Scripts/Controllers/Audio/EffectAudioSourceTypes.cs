/*
 * Names the effect sources, the keys of AudioController.EffectAudioSources that PlayEffect and
 * StopEffect look up.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum EffectAudioSourceTypes
    {
        GeneralLuca,
        GeneralLuca2,
        GeneralLuca3,
        GeneralInGame,
        Death,
        BoxPushing,
        BoxImpact,
        BoxCrash,
        BallRolling,
        BallDrift,
        BallFall,
        FirstJump,
        DoubleJump,
        LucaSlide,
        Trampoline,
        ButtonClick,
        FranceDeepEffects
    }
}
