// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks of timed entries with queuing and Start / Complete events; nothing is posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private const string EmptyAnimationName = "<empty>";

        private readonly Func<string, float> _getDuration;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        internal AnimationState(Func<string, float> getDuration)
        {
            _getDuration = getDuration;
        }

        /// <summary>Replaces the track's entry and its queue; the new entry starts at once.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(animationName, _getDuration(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation to start when the last entry of the track ends (a looping one at the end of its
        /// current loop), plus delay; on an empty track it starts at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }

            while (last.Next != null)
            {
                last = last.Next;
            }

            last.Next = new TrackEntry(animationName, _getDuration(animationName), loop)
            {
                Delay = Math.Max(0f, last.TrackComplete + delay)
            };
            return last.Next;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => SetAnimation(trackIndex, EmptyAnimationName, false);

        public void ClearTracks() => _tracks.Clear();

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        /// <summary>Advances every track; an entry whose predecessor has run past its delay takes over the track.</summary>
        public void Update(float delta)
        {
            for (var i = 0; i < _tracks.Count; i++)
            {
                var current = _tracks[i];
                if (current == null)
                {
                    continue;
                }

                current.Advance(delta);
                var next = current.Next;
                if (next != null && GetCurrent(i) == current && current.TrackTime >= next.Delay)
                {
                    next.TrackTime = current.TrackTime - next.Delay;
                    SetCurrent(i, next);
                }
            }
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }

            _tracks[trackIndex] = entry;
            entry.OnStart();
        }
    }

    public class TrackEntry
    {
        private readonly float _duration;
        private readonly bool _loop;
        private bool _isCompleted;

        internal TrackEntry(string animationName, float duration, bool loop)
        {
            AnimationName = animationName;
            _duration = duration;
            _loop = loop;
        }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Complete;

        public float TrackTime { get; set; }

        public float TimeScale { get; set; } = 1f;

        /// <summary>The time within the animation: wrapped for a looping entry, held at the end otherwise.</summary>
        public float AnimationTime => _loop ? (_duration == 0f ? 0f : TrackTime % _duration) : Math.Min(TrackTime, _duration);

        internal string AnimationName { get; }

        internal float Delay { get; set; }

        internal TrackEntry Next { get; set; }

        /// <summary>When the entry ends for queuing: a looping entry at the end of its current loop.</summary>
        internal float TrackComplete
        {
            get
            {
                if (_duration == 0f)
                {
                    return TrackTime;
                }

                return _loop ? _duration * (1 + (int)(TrackTime / _duration)) : Math.Max(_duration, TrackTime);
            }
        }

        internal void OnStart() => Start?.Invoke(this);

        /// <summary>Raises Complete once when the end is reached, and once per update that finishes a loop of a looping entry.</summary>
        internal void Advance(float delta)
        {
            var last = TrackTime;
            TrackTime += delta * TimeScale;
            bool complete;
            if (_loop)
            {
                complete = _duration == 0f || (int)(last / _duration) < (int)(TrackTime / _duration);
            }
            else
            {
                complete = !_isCompleted && TrackTime >= _duration;
                _isCompleted |= complete;
            }

            if (complete)
            {
                Complete?.Invoke(this);
            }
        }

        public override string ToString() => AnimationName;
    }
}
