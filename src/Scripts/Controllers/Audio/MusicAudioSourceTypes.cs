/*
 * Names the music sources, the keys of AudioController.MusicAudioSources.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum MusicAudioSourceTypes
    {
        MainMenu,
        InGameFrontAmbiance,
        InGameBackAmbiance
    }
}
