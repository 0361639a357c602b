/*
 * AudioSource audio settings with a mute flag, unmuted by default.
 */
namespace Assets.Raldadex.CreaVideo.Args
{
  public class AudioSourceArgs : BaseAudioArgs
  {
    public AudioSourceArgs()
    {
      IsMute = false;
    }

    public bool IsMute { get; set; }
  }
}
