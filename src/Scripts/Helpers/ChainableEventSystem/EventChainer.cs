using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers.ChainableEventSystem
{
    /// <summary>
    /// Runs queued events one after another: each event is invoked, then its duration passes in
    /// game time before the next one starts.
    /// </summary>
    public class EventChainer : MonoBehaviour
    {
        #region Public Variables

        /// <summary>
        /// The events not yet finished, the running one included.
        /// </summary>
        public int RemainingEvents => _chainedEvents.Count;
        #endregion

        #region Private Variables

        private readonly Queue<EventHolderChainer.ChainedEvent> _chainedEvents = new Queue<EventHolderChainer.ChainedEvent>();

        private Coroutine _chainCoroutine;
        #endregion

        #region Custom Functions

        public void AddEvent(EventHolderChainer.ChainedEvent chainedEvent)
        {
            _chainedEvents.Enqueue(chainedEvent);

            if (_chainCoroutine == null)
            {
                _chainCoroutine = StartCoroutine(RunChainedEvents());
            }
        }

        public void Clear()
        {
            StopAllCoroutines();
            _chainCoroutine = null;

            _chainedEvents.Clear();
        }

        private IEnumerator RunChainedEvents()
        {
            while (_chainedEvents.Count > 0)
            {
                var chainedEvent = _chainedEvents.Peek();

                chainedEvent.Event.Invoke();

                yield return new WaitForSeconds(chainedEvent.Duration);

                _chainedEvents.Dequeue();
            }

            _chainCoroutine = null;
        }
        #endregion
    }
}
