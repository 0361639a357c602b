/*
 * Pairs the video and audio settings of one request that CreaVideoController queues or plays.
 */
namespace Assets.Raldadex.CreaVideo.Args
{
  public class PlayVideoArgs
  {
    public PlayVideoArgs()
    {
      VideoArgs = new BaseVideoArgs();
      AudioArgs = new BaseAudioArgs();
    }

    public BaseVideoArgs VideoArgs { get; set; }
    public BaseAudioArgs AudioArgs { get; set; }
  }
}
