/*
 * Plays clips from the serialized clip maps on the serialized source maps, and remembers for each
 * source the channel and volume last asked for, so a change to a channel's volume rescales its
 * playing sources at once. While a channel is off, music requests and effect loops are parked per
 * source, and SetVoiceVolume replays them when the channel comes back on. Fades and repeating
 * random clips run as coroutines kept per source. Play cancels a running fade; Stop cancels both
 * and forgets the source's state before it stops the source, either at once or after a fade-out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Controllers.Audio
{
    /// <summary>
    /// Plays the game's music and effect clips on the scene's sources. Each source plays at its
    /// requested volume times its channel volume; fades and timed clips run on unscaled time, so
    /// audio keeps going while the game is paused.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        #region Public Variables

        public static AudioController Instance { get; private set; }

        [SerializeField]
        public MusicAudioSourcesDictionary MusicAudioSources = new MusicAudioSourcesDictionary();

        [SerializeField]
        public EffectAudioSourcesDictionary EffectAudioSources = new EffectAudioSourcesDictionary();

        [SerializeField]
        public MusicAudioClipsDictionary MusicAudioClips = new MusicAudioClipsDictionary();

        [SerializeField]
        public EffectAudioClipsDictionary EffectAudioClips = new EffectAudioClipsDictionary();

        /// <summary>
        /// Interchangeable sources for one-shots that may overlap.
        /// </summary>
        public List<AudioSource> EmptyEffectAudioSources = new List<AudioSource>();
        #endregion

        #region Private Variables

        /// <summary>
        /// Both statuses start at their first member, On, so a channel counts as on from the start
        /// whenever its stored volume is above 0.1.
        /// </summary>
        private EffectStatus _effectStatus;
        private MusicStatus _musicStatus;

        /// <summary>
        /// Per source, the channel and volume from its last started Play; the heard volume is that
        /// volume times the channel volume. Only Stop removes an entry, and GetSourceVolume needs
        /// one.
        /// </summary>
        private readonly Dictionary<AudioSource, (VoiceTypes VoiceType, float Volume)> _requestedVolumes =
            new Dictionary<AudioSource, (VoiceTypes VoiceType, float Volume)>();
        /// <summary>
        /// At most one fade per source, in or out; the fade removes its own entry when it ends, or
        /// StopRunningCoroutine removes it.
        /// </summary>
        private readonly Dictionary<AudioSource, Coroutine> _fadeCoroutines = new Dictionary<AudioSource, Coroutine>();
        /// <summary>
        /// The repeating random-clip timer per source; StartTimedClips replaces it and Stop ends
        /// it.
        /// </summary>
        private readonly Dictionary<AudioSource, Coroutine> _timedClipCoroutines = new Dictionary<AudioSource, Coroutine>();
        /// <summary>
        /// At most one parked play per source: a later request while the channel is off overwrites
        /// the earlier one. SetVoiceVolume replays and removes it; Stop drops it.
        /// </summary>
        private readonly Dictionary<AudioSource, (VoiceTypes VoiceType, Action Play)> _waitingPlays =
            new Dictionary<AudioSource, (VoiceTypes VoiceType, Action Play)>();
        #endregion

        #region Events

        public static event Action<VoiceTypes, float> VolumeChanged;
        #endregion

        #region Unity Functions

        private void Awake()
        {
            Instance = this;
        }
        #endregion

        #region Custom Functions

        /// <summary>
        /// The stored volume of the channel, 1 until one is set; the key is the enum name.
        /// </summary>
        public float GetVoiceVolume(VoiceTypes voiceType)
        {
            // Example: with nothing stored for Music this returns 1, so music plays at its
            // requested volume.
            return PlayerPrefs.GetFloat(voiceType.ToString(), 1f);
        }

        /// <summary>
        /// Stores the volume and applies it at once to the channel's playing sources; a channel on
        /// again plays what waits for it.
        /// </summary>
        public void SetVoiceVolume(VoiceTypes voiceType, float volume)
        {
            // Stored first because IsVoiceOn below reads the volume back from PlayerPrefs.
            PlayerPrefs.SetFloat(voiceType.ToString(), volume);
            // The same rule as everywhere else: above 0.1 the channel is on.
            if (voiceType == VoiceTypes.Effect)
            {
                // Example: 0.1 gives Off and 0.11 gives On. Setting a status directly does not
                // replay parked plays; only this method does.
                SetEffectStatus(volume > 0.1f ? EffectStatus.On : EffectStatus.Off);
            }
            else
            {
                SetMusicStatus(volume > 0.1f ? MusicStatus.On : MusicStatus.Off);
            }

            // Only playing sources change now; a stopped source gets the new value on its next
            // Play. Example: requested 0.5 at channel 0.8 gives 0.4. Sources keep playing at the
            // lowered volume when the channel turns off.
            foreach (var requestedVolume in _requestedVolumes)
            {
                // A level's sources are destroyed with the level.
                if (requestedVolume.Value.VoiceType == voiceType && requestedVolume.Key && requestedVolume.Key.isPlaying)
                {
                    requestedVolume.Key.volume = requestedVolume.Value.Volume * volume;
                }
            }

            if (IsVoiceOn(voiceType))
            {
                // ToList copies the matches first because entries are removed during the loop; the
                // replayed Play finds the channel on, so it does not park again.
                foreach (var waitingPlay in _waitingPlays.Where(x => x.Value.VoiceType == voiceType).ToList())
                {
                    _waitingPlays.Remove(waitingPlay.Key);
                    waitingPlay.Value.Play();
                }
            }

            FireVolumeChanged(voiceType, volume);
        }

        public EffectStatus GetEffectStatus()
        {
            return _effectStatus;
        }

        public void SetEffectStatus(EffectStatus effectStatus)
        {
            _effectStatus = effectStatus;
        }

        public MusicStatus GetMusicStatus()
        {
            return _musicStatus;
        }

        public void SetMusicStatus(MusicStatus musicStatus)
        {
            _musicStatus = musicStatus;
        }

        public void PlayEffect(EffectAudioSourceTypes audioSourceType, EffectAudioClipTypes audioClipType, float volume, bool isLoop, ulong delay, bool isFade, float fadeTime)
        {
            Play(EffectAudioSources[audioSourceType], EffectAudioClips[audioClipType], VoiceTypes.Effect, volume, isLoop, delay, isFade, fadeTime);
        }

        /// <summary>
        /// A null source plays nothing.
        /// </summary>
        public void PlayEffect(AudioSource audioSource, EffectAudioClipTypes audioClipType, float volume, bool isLoop, ulong delay, bool isFade, float fadeTime)
        {
            Play(audioSource, EffectAudioClips[audioClipType], VoiceTypes.Effect, volume, isLoop, delay, isFade, fadeTime);
        }

        public void StopEffect(EffectAudioSourceTypes audioSourceType, bool isFade, float fadeTime)
        {
            Stop(EffectAudioSources[audioSourceType], isFade, fadeTime, null);
        }

        public void PlayMusic(MusicAudioSourceTypes audioSourceType, MusicAudioClipTypes audioClipType, float volume, bool isLoop, ulong delay, bool isFade, float fadeTime)
        {
            Play(MusicAudioSources[audioSourceType], MusicAudioClips[audioClipType], VoiceTypes.Music, volume, isLoop, delay, isFade, fadeTime);
        }

        /// <summary>
        /// The callback runs once the source has stopped, after the fade when there is one.
        /// </summary>
        public void StopMusic(MusicAudioSourceTypes audioSourceType, bool isFade, float fadeTime, Action callback = null)
        {
            Stop(MusicAudioSources[audioSourceType], isFade, fadeTime, callback);
        }

        /// <summary>
        /// Plays one of the clips, picked at random, now and then every given number of seconds,
        /// until the source is stopped.
        /// </summary>
        public void PlayMusicAfterGivenSeconds(MusicAudioSourceTypes audioSourceType, List<MusicAudioClipTypes> audioClipTypes, float seconds)
        {
            // Each tick picks a fresh index from 0 to Count minus 1 and plays that clip at volume
            // 1, with no loop, delay or fade. While music is off, each tick overwrites the parked
            // play.
            StartTimedClips(MusicAudioSources[audioSourceType], seconds, () => PlayMusic(audioSourceType,
                audioClipTypes[UnityEngine.Random.Range(0, audioClipTypes.Count)], 1f, false, 0, false, 0f));
        }

        /// <summary>
        /// Plays one of the clips, picked at random, now and then every given number of seconds,
        /// until the source is stopped.
        /// </summary>
        public void PlayEffectAfterGivenSeconds(EffectAudioSourceTypes audioSourceType, List<EffectAudioClipTypes> audioClipTypes, float seconds)
        {
            // Ticks while the effect channel is off are dropped, because one-shot effects are
            // never parked.
            StartTimedClips(EffectAudioSources[audioSourceType], seconds, () => PlayEffect(audioSourceType,
                audioClipTypes[UnityEngine.Random.Range(0, audioClipTypes.Count)], 1f, false, 0, false, 0f));
        }

        /// <summary>
        /// While its channel is off, or at 0.1 or below, nothing plays; music and effect loops asked
        /// for then wait until the channel is on again.
        /// </summary>
        private void Play(AudioSource audioSource, AudioClip audioClip, VoiceTypes voiceType, float volume, bool isLoop, ulong delay, bool isFade, float fadeTime)
        {
            if (audioSource == null) return;

            if (!IsVoiceOn(voiceType))
            {
                // Music always waits, effects only when looping; a one-shot effect asked for while
                // the channel is off is lost.
                if (voiceType == VoiceTypes.Music || isLoop)
                {
                    // The closure keeps every argument, so the replay uses the same clip, volume,
                    // loop, delay and fade.
                    _waitingPlays[audioSource] = (voiceType, () => Play(audioSource, audioClip, voiceType, volume, isLoop, delay, isFade, fadeTime));
                }

                return;
            }

            // A running fade would keep writing the volume; a fade-out cut short here neither
            // stops the source nor calls its callback.
            StopRunningCoroutine(_fadeCoroutines, audioSource);
            // Must be set before GetSourceVolume on the next lines and in FadeInCoroutine, which
            // read it.
            _requestedVolumes[audioSource] = (voiceType, volume);

            audioSource.clip = audioClip;
            audioSource.loop = isLoop;
            audioSource.volume = isFade ? 0f : GetSourceVolume(audioSource);
            // Unity's ulong overload takes the delay in samples, not seconds.
            audioSource.Play(delay);

            if (isFade)
            {
                _fadeCoroutines[audioSource] = StartCoroutine(FadeInCoroutine(audioSource, fadeTime));
            }
        }

        private void Stop(AudioSource audioSource, bool isFade, float fadeTime, Action callback)
        {
            // The coroutines are cancelled and the volume and parked play forgotten first, so
            // neither SetVoiceVolume nor a timer tick touches this source after Stop.
            StopRunningCoroutine(_fadeCoroutines, audioSource);
            StopRunningCoroutine(_timedClipCoroutines, audioSource);
            _requestedVolumes.Remove(audioSource);
            _waitingPlays.Remove(audioSource);

            if (isFade)
            {
                // Kept in the same map so a later Play cancels this fade-out; the fade starts from
                // the source's current volume, not from the entry removed above.
                _fadeCoroutines[audioSource] = StartCoroutine(FadeOutCoroutine(audioSource, fadeTime, callback));
                return;
            }

            StopSource(audioSource, callback);
        }

        private void StopSource(AudioSource audioSource, Action callback)
        {
            audioSource.Stop();
            callback?.Invoke();
        }

        private bool IsVoiceOn(VoiceTypes voiceType)
        {
            bool isOn = voiceType == VoiceTypes.Effect
                ? _effectStatus == EffectStatus.On
                : _musicStatus == MusicStatus.On;

            // Both conditions must hold. Example: status On with a stored 0.1 counts as off.
            return isOn && GetVoiceVolume(voiceType) > 0.1f;
        }

        private float GetSourceVolume(AudioSource audioSource)
        {
            // The Dictionary indexer throws if the source has no entry; FadeInCoroutine depends on
            // Stop cancelling it before the entry is removed.
            var requestedVolume = _requestedVolumes[audioSource];
            return requestedVolume.Volume * GetVoiceVolume(requestedVolume.VoiceType);
        }

        private void StartTimedClips(AudioSource audioSource, float seconds, Action playRandomClip)
        {
            StopRunningCoroutine(_timedClipCoroutines, audioSource);
            // The old timer is stopped first, so one source never runs two.
            _timedClipCoroutines[audioSource] = StartCoroutine(TimedClipsCoroutine(seconds, playRandomClip));
        }

        private void StopRunningCoroutine(Dictionary<AudioSource, Coroutine> coroutines, AudioSource audioSource)
        {
            Coroutine coroutine;
            if (coroutines.TryGetValue(audioSource, out coroutine))
            {
                StopCoroutine(coroutine);
                coroutines.Remove(audioSource);
            }
        }

        private IEnumerator FadeInCoroutine(AudioSource audioSource, float fadeTime)
        {
            // The target is recomputed every frame, so the fade follows a channel change. Example:
            // fadeTime 2 at time 1 gives half the volume; a fadeTime of 0 or less sets full volume
            // at once.
            for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
            {
                audioSource.volume = GetSourceVolume(audioSource) * time / fadeTime;
                yield return null;
            }

            _fadeCoroutines.Remove(audioSource);
            audioSource.volume = GetSourceVolume(audioSource);
        }

        private IEnumerator FadeOutCoroutine(AudioSource audioSource, float fadeTime, Action callback)
        {
            float startVolume = audioSource.volume;
            for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
            {
                // Example: start volume 0.6, fadeTime 2, time 0.5 gives 0.45.
                audioSource.volume = startVolume * (1f - time / fadeTime);
                yield return null;
            }

            _fadeCoroutines.Remove(audioSource);
            StopSource(audioSource, callback);
        }

        private IEnumerator TimedClipsCoroutine(float seconds, Action playRandomClip)
        {
            while (true)
            {
                playRandomClip();
                // The interval counts from when a clip starts, so a clip longer than the interval
                // is cut off by the next one on the same source.
                for (float time = 0f; time < seconds; time += Time.unscaledDeltaTime)
                {
                    yield return null;
                }
            }
        }

        private static void FireVolumeChanged(VoiceTypes voiceType, float volume)
        {
            VolumeChanged?.Invoke(voiceType, volume);
        }
        #endregion
    }

    #region Serializable Dictionaries
    /// <summary>
    /// Each binds SerializableDictionary to one enum key and one Unity asset type, giving the types
    /// of the four serialized maps above.
    /// </summary>
    [Serializable]
    public class MusicAudioSourcesDictionary : SerializableDictionary<MusicAudioSourceTypes, AudioSource>
    {
    }

    [Serializable]
    public class EffectAudioSourcesDictionary : SerializableDictionary<EffectAudioSourceTypes, AudioSource>
    {
    }

    [Serializable]
    public class MusicAudioClipsDictionary : SerializableDictionary<MusicAudioClipTypes, AudioClip>
    {
    }

    [Serializable]
    public class EffectAudioClipsDictionary : SerializableDictionary<EffectAudioClipTypes, AudioClip>
    {
    }
    #endregion
}
