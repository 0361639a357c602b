/*
 * The two volume channels; AudioController treats every value but Effect as Music.
 */
namespace Assets.Scripts.Controllers.Audio
{
    public enum VoiceTypes
    {
        Effect,
        Music
    }
}
