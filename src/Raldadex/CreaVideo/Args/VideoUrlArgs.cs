/*
 * Video settings whose source is a URL; CreaVideoPlayer casts any video args that are not
 * VideoClipArgs to this type.
 */
namespace Assets.Raldadex.CreaVideo.Args
{
  public class VideoUrlArgs : BaseVideoArgs
  {
    public VideoUrlArgs()
    {
    }

    public VideoUrlArgs(string videoUrl)
    {
      VideoUrl = videoUrl;
    }

    public string VideoUrl { get; set; }
  }
}
