/*
 * Names the music clips, the keys of AudioController.MusicAudioClips; PlayMusicAfterGivenSeconds
 * picks among a list of them at random.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum MusicAudioClipTypes
    {
        MainMenu,
        Berimbau,
        Domestic,
        LaLaLuca,
        MelanLuca,
        MexicoAmbiance1,
        MexicoAmbiance2,
        MexicoAmbiance3,
        FranceAmbiance1,
        FranceAmbiance2,
        FranceAmbiance3,
        BrazilAmbiance,
        BeachAmbiance,
        NightAmbiance,
        MexicoFest,
        MexicoHot,
        FranceRain
    }
}
