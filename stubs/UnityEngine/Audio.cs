// Stand-in for Unity's audio (AudioSource, AudioListener, AudioClip): playback is timed on unscaled time, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private const float SampleRate = 44100f;

        private float _volume = 1f;
        private bool _isPlaying;
        private float _playedTime;
        private float _delay;

        public AudioClip clip { get; set; }

        public float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        /// <summary>True from Play until the clip's length has passed (forever when looping); false when stopped, without clip or disabled.</summary>
        public bool isPlaying => _isPlaying && clip && isActiveAndEnabled;

        public void Play() => Play(0);

        /// <summary>Starts after a delay given in samples at 44100 Hz; without a clip nothing plays.</summary>
        public void Play(ulong delay)
        {
            _isPlaying = clip;
            _playedTime = 0f;
            _delay = delay / SampleRate;
        }

        public void Stop()
        {
            _isPlaying = false;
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
            if (!isPlaying)
            {
                return;
            }

            _playedTime += Time.unscaledDeltaTime;
            if (_playedTime >= _delay + clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    _playedTime -= clip.length;
                }
                else
                {
                    _isPlaying = false;
                }
            }
        }
    }
}
