// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip and their enums): playback is timed on unscaled time and reported through the player's events, nothing is shown.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        RenderTexture
    }

    public enum VideoAspectRatio
    {
        FitHorizontally,
        Stretch
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        Direct
    }

    public class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    /// <summary>
    /// Works only while enabled on an active object: a Prepare completes on the next frame there, and a
    /// playing video advances by playbackSpeed times the unscaled frame time until the clip's length.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        private const string NoSourceMessage = "VideoPlayer has neither a clip nor a URL to play.";

        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool _isPreparing;
        private bool _isStarting;
        private bool _isPlaying;
        private double _time;
        private readonly Texture _frameTexture = new Texture();

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }

        public string url { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isLooping { get; set; }

        public float playbackSpeed { get; set; } = 1f;

        public VideoRenderMode renderMode { get; set; }

        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;

        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;

        public float targetCameraAlpha { get; set; } = 1f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>The frame the video renders into: the target texture, or a blank texture when it has none.</summary>
        public Texture texture => targetTexture ? targetTexture : _frameTexture;

        public bool isPlaying => _isPlaying && isActiveAndEnabled;

        public double time => _time;

        private bool HasSource => clip || !string.IsNullOrEmpty(url);

        /// <summary>
        /// Preparing reads nothing: it finishes on the next update if a clip or URL is set,
        /// whatever that source holds.
        /// </summary>
        public void Prepare() => _isPreparing = true;

        public void Play()
        {
            _isPlaying = true;
            _isStarting = true;
        }

        public void Pause() => _isPlaying = false;

        public void Stop()
        {
            _isPlaying = false;
            _isStarting = false;
            _time = 0;
        }

        /// <summary>
        /// Both audio calls are empty here, so no track is routed to a source or switched as Unity
        /// would.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (_isPreparing)
            {
                _isPreparing = false;
                if (HasSource)
                {
                    prepareCompleted?.Invoke(this);
                }
                else
                {
                    errorReceived?.Invoke(this, NoSourceMessage);
                }

                return;
            }

            if (!_isPlaying)
            {
                return;
            }

            if (_isStarting)
            {
                _isStarting = false;
                if (!HasSource)
                {
                    Stop();
                    errorReceived?.Invoke(this, NoSourceMessage);
                    return;
                }

                started?.Invoke(this);
                return;
            }

            _time += Time.unscaledDeltaTime * playbackSpeed;
            // A player given only a URL has no length here, so it reaches its loop point on its
            // first advancing frame; Unity reads the length from the video.
            var length = clip ? clip.length : 0;
            if (_time < length)
            {
                return;
            }

            if (isLooping)
            {
                _time -= length;
            }
            else
            {
                Stop();
            }

            loopPointReached?.Invoke(this);
        }
    }
}
