/*
 * Video settings whose source is a VideoClip; CreaVideoPlayer checks for this type to choose a
 * clip over a URL.
 */
using UnityEngine.Video;

namespace Assets.Raldadex.CreaVideo.Args
{
  public class VideoClipArgs : BaseVideoArgs
  {
    public VideoClipArgs()
    {
    }

    public VideoClipArgs(VideoClip videoClip)
    {
      VideoClip = videoClip;
    }

    public VideoClip VideoClip { get; set; }
  }
}
