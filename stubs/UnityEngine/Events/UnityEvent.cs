// Stand-in for Unity's UnityEngine.Events (UnityEventBase, UnityEvent, UnityEvent<T0>, UnityAction): the listeners a scene assigned, then those added from code, invoked in order.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>The listeners a scene assigned (EngineLoop.SetPersistentListeners).</summary>
        internal readonly List<UnityAction> _persistentListeners = new List<UnityAction>();

        /// <summary>Counts the listeners a scene assigned; listeners added from code are not counted.</summary>
        public int GetPersistentEventCount() => _persistentListeners.Count;
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        /// <summary>Calls the scene's listeners, then those added from code, present when the call starts, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (var listener in _persistentListeners.Concat(_listeners).ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        /// <summary>Calls the listeners present when the call starts, in the order they were added.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
