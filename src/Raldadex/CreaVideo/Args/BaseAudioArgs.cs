/*
 * Audio output settings for a video; the mode defaults to routing sound through an AudioSource.
 */
using UnityEngine.Video;

namespace Assets.Raldadex.CreaVideo.Args
{
  public class BaseAudioArgs
  {
    public BaseAudioArgs()
    {
      VideoAudioOutputMode = VideoAudioOutputMode.AudioSource;
    }

    public VideoAudioOutputMode VideoAudioOutputMode { get; set; }
  }
}
