using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Helpers.ChainableEventSystem
{
    /// <summary>
    /// Keeps the ordered list of timed events set in the scene and hands it to the EventChainer on
    /// the same object.
    /// </summary>
    [RequireComponent(typeof(EventChainer))]
    public class EventHolderChainer : MonoBehaviour
    {
        [Serializable]
        public class ChainedEvent
        {
            public UnityEvent Event;

            /// <summary>
            /// Seconds of game time to wait after the event before the next one runs.
            /// </summary>
            public float Duration;
        }

        #region Public Variables

        public List<ChainedEvent> Events = new List<ChainedEvent>();
        #endregion

        #region Private Variables

        private EventChainer _eventChainer;
        #endregion

        #region Unity Functions

        private void Awake()
        {
            _eventChainer = GetComponent<EventChainer>();
        }
        #endregion

        #region Custom Functions

        /// <summary>
        /// Queues every event, in list order, after whatever the chainer still holds; with clear
        /// the chainer is stopped and emptied first.
        /// </summary>
        public void ChainEvents(bool clear)
        {
            if (clear)
            {
                _eventChainer.Clear();
            }

            foreach (var chainedEvent in Events)
            {
                _eventChainer.AddEvent(chainedEvent);
            }
        }
        #endregion
    }
}
