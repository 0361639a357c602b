/*
 * Display and playback settings that CreaVideoPlayer copies onto its VideoPlayer and RawImage; the
 * defaults render to a texture, stretched, not looping, at normal speed.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Assets.Raldadex.CreaVideo.Args
{
  public class BaseVideoArgs
  {
    public BaseVideoArgs()
    {
      VideoRenderMode = VideoRenderMode.RenderTexture;
      VideoAspectRatio = VideoAspectRatio.Stretch;
      // Applied as the RawImage's sizeDelta.
      VideoSize = new Vector2(1920, 1080);
      ShowBackgroundBlocker = true;
      ShowPauseButton = true;
      ShowCloseButton = true;
      PlayImmediateWhenReady = true;
      // Used as the VideoPlayer's targetCameraAlpha.
      VideoAlpha = 1f;
      IsLoop = false;
      PlaybackSpeed = 1f;
    }

    public VideoRenderMode VideoRenderMode { get; set; }
    public VideoAspectRatio VideoAspectRatio { get; set; }
    public Vector2 VideoSize { get; set; }
    public bool ShowBackgroundBlocker { get; set; }
    public bool ShowPauseButton { get; set; }
    public bool ShowCloseButton { get; set; }
    public bool PlayImmediateWhenReady { get; set; }
    public bool IsLoop { get; set; }
    public float VideoAlpha { get; set; }
    public float PlaybackSpeed { get; set; }
  }
}
