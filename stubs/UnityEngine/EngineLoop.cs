// Stand-in for the Unity player's main loop: waking objects, sending messages, frames with fixed physics steps, destroys.
// EngineLoop is also the one home of the stand-in-only entry points that the host program and the tests use
// (registering scenes, making prefabs, stepping frames, input); the game's own code never calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        #region Stand-in entry points

        /// <summary>Project setting "Script Execution Order": lower values wake and update first; unlisted types are 0.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        /// <summary>Exceptions thrown by the game's messages and coroutines; Unity logs them and goes on, so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The last address Application.OpenURL was given.</summary>
        public static string LastOpenedUrl { get; internal set; }

        /// <summary>Scenes are built in code by the host; the builder runs when the scene is loaded.</summary>
        public static void RegisterScene(string sceneName, Action build) => Scenes.Register(sceneName, build);

        /// <summary>Assigns an event's persistent listeners, as a scene's file does; GetPersistentEventCount counts them.</summary>
        public static void SetPersistentListeners(UnityEvent unityEvent, params UnityAction[] calls)
        {
            unityEvent._persistentListeners.Clear();
            unityEvent._persistentListeners.AddRange(calls);
        }

        /// <summary>
        /// A prefab asset root: it never wakes and belongs to no scene. Parent children to it before adding their
        /// components, so they never wake either. Instantiate makes live copies.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            Scenes.RemoveRoot(go);
            Scenes.AddRoot(go, Scenes.Assets);
            return go;
        }

        /// <summary>One frame of the player loop, taking deltaTime seconds of real time.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time._frameCount++;
            Time._unscaledDeltaTime = deltaTime;
            Time._unscaledTime += deltaTime;
            Time._deltaTime = deltaTime * Time.timeScale;
            Time._time += Time._deltaTime;

            Scenes.ProcessPending();
            Rewired.ReInput.Tick(deltaTime);
            RunStarts();

            _fixedAccumulator += Time._deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time._fixedTime += Time.fixedDeltaTime;
                Time._inFixedStep = true;
                try
                {
                    Dispatch("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    Coroutines.ResumeFixed();
                }
                finally
                {
                    Time._inFixedStep = false;
                }
                RunStarts();
            }

            Dispatch("Update");
            Coroutines.ResumeFrame();
            LeanTween.Tick(deltaTime);
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Runs frames until the condition holds; false if it still does not after the timeout.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds, float deltaTime = 1f / 60f)
        {
            for (var t = 0f; t < timeoutSeconds; t += deltaTime)
            {
                if (condition()) return true;
                Step(deltaTime);
            }
            return condition();
        }

        /// <summary>
        /// As if the player quit and started again: every object is dropped without messages, time restarts, saved
        /// prefs are read again from their file, and the game's static fields return to their defaults (Unity reloads
        /// the script domain). Scene registrations go too.
        /// </summary>
        public static void Reset()
        {
            foreach (var b in _behaviours) b._destroyed = true;
            _behaviours.Clear();
            _bodies.Clear();
            _pendingStart.Clear();
            _pendingDestroy.Clear();
            _fixedAccumulator = 0f;
            Exceptions.Clear();
            LastOpenedUrl = null;
            Input._heldKeys.Clear();
            Scenes.Reset();
            Coroutines.Reset();
            Physics.Reset();
            Time.Reset();
            PlayerPrefs.Reload();
            ResetLibraries();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "Assembly-CSharp"))
            {
                foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                {
                    foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
                    }
                }
            }
        }

        static partial void ResetLibraries();

        #endregion

        #region Objects and messages

        internal static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        internal static readonly List<Rigidbody2D> _bodies = new List<Rigidbody2D>();
        private static readonly List<Behaviour> _pendingStart = new List<Behaviour>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static float _fixedAccumulator;

        /// <summary>While above zero (a scene being built, a clone being made), activation does not wake anything.</summary>
        internal static int _suspendWake;

        private static int Order(Behaviour behaviour) => ExecutionOrder.TryGetValue(behaviour.GetType(), out var order) ? order : 0;

        internal static void Report(Exception exception)
        {
            Exceptions.Add(exception);
            Debug.LogError(exception);
        }

        internal static void Send(Behaviour target, string message)
        {
            var method = Messages.Find(target.GetType(), message, Type.EmptyTypes);
            if (method == null) return;
            try
            {
                Messages.Invoke(method, target, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Rigidbody2D body) _bodies.Add(body);
            if (!(component is Behaviour behaviour)) return;
            // Kept in execution order, scene order within the same order.
            var order = Order(behaviour);
            var index = _behaviours.FindIndex(b => Order(b) > order);
            _behaviours.Insert(index < 0 ? _behaviours.Count : index, behaviour);
            if (_suspendWake == 0 && component.gameObject.IsLive) Wake(new[] { behaviour });
        }

        internal static void LivenessChanged(GameObject go, bool wasLive)
        {
            bool isLive = go.IsLive;
            if (!wasLive && isLive && _suspendWake == 0) Wake(go);
            else if (wasLive && !isLive) Sleep(go);
        }

        internal static void Wake(GameObject root) => Wake(root.Hierarchy(false).SelectMany(go => go._components.OfType<Behaviour>()).ToList());

        /// <summary>Awake (once) then OnEnable for each behaviour, in scene order sorted by execution order.</summary>
        private static void Wake(IList<Behaviour> behaviours)
        {
            foreach (var b in behaviours.OrderBy(Order).ToList())
            {
                if (b._destroyed || !b.gameObject.IsLive) continue;
                if (!b._awoken)
                {
                    b._awoken = true;
                    Send(b, "Awake");
                }
                if (b._enabled && !b._onEnableCalled && !b._destroyed && b.gameObject.IsLive)
                {
                    b._onEnableCalled = true;
                    if (!b._started) _pendingStart.Add(b);
                    Send(b, "OnEnable");
                }
            }
        }

        private static void Sleep(GameObject root)
        {
            var objects = root.Hierarchy(true).ToList();
            foreach (var b in objects.SelectMany(go => go._components.OfType<Behaviour>()).ToList())
            {
                if (!b._onEnableCalled) continue;
                b._onEnableCalled = false;
                Send(b, "OnDisable");
            }
            Coroutines.StopAll(objects.SelectMany(go => go._components.OfType<MonoBehaviour>()));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b._awoken || b._destroyed || !b.gameObject.IsLive) return;
            if (b._enabled && !b._onEnableCalled)
            {
                b._onEnableCalled = true;
                if (!b._started) _pendingStart.Add(b);
                Send(b, "OnEnable");
            }
            else if (!b._enabled && b._onEnableCalled)
            {
                b._onEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        private static void RunStarts()
        {
            while (_pendingStart.Count > 0)
            {
                var pending = _pendingStart.ToList();
                _pendingStart.Clear();
                foreach (var b in pending)
                {
                    if (b._started || b._destroyed || !b._onEnableCalled) continue;
                    b._started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void Dispatch(string message)
        {
            foreach (var b in _behaviours.ToArray())
            {
                if (b._started && b._onEnableCalled && !b._destroyed && b.gameObject.IsLive) Send(b, message);
            }
        }

        /// <summary>Collision and trigger messages go to every script of the object, enabled or not, as in Unity.</summary>
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (var behaviour in go._components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour._destroyed || !go.IsLive) continue;
                var method = Messages.Find(behaviour.GetType(), message, new[] { argument.GetType() });
                if (method == null) continue;
                try
                {
                    Messages.Invoke(method, behaviour, new[] { argument });
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!_pendingDestroy.Any(o => ReferenceEquals(o, obj))) _pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            var pending = _pendingDestroy.ToList();
            _pendingDestroy.Clear();
            foreach (var obj in pending) DestroyNow(obj);
            _behaviours.RemoveAll(b => b._destroyed);
            _bodies.RemoveAll(b => b._destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var objects = go.Hierarchy(true).ToList();
                if (go.IsLive) Sleep(go);
                foreach (var b in objects.SelectMany(o => o._components.OfType<Behaviour>()).ToList())
                {
                    if (b._awoken) Send(b, "OnDestroy");
                }
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                else Scenes.RemoveRoot(go);
                foreach (var o in objects)
                {
                    o._destroyed = true;
                    foreach (var c in o._components) c._destroyed = true;
                }
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    if (b._onEnableCalled)
                    {
                        b._onEnableCalled = false;
                        Send(b, "OnDisable");
                    }
                    if (b is MonoBehaviour mb) Coroutines.StopAll(new[] { mb });
                    if (b._awoken) Send(b, "OnDestroy");
                }
                component.gameObject._components.Remove(component);
                component._destroyed = true;
            }
            else
            {
                obj._destroyed = true;
            }
        }

        #endregion
    }

    /// <summary>Finds Unity messages by name on a script's own type first, then its bases (private ones included).</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, string), MethodInfo> _cache = new Dictionary<(Type, string, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            var key = (type, name, string.Join(",", parameters.Select(p => p.FullName)));
            if (_cache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && Accepts(m, parameters));
            }
            return _cache[key] = found;
        }

        private static bool Accepts(MethodInfo method, Type[] arguments)
        {
            var parameters = method.GetParameters();
            if (parameters.Length != arguments.Length) return false;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].ParameterType.IsAssignableFrom(arguments[i])) return false;
            }
            return true;
        }

        /// <summary>Invokes and rethrows the script's own exception rather than the reflection wrapper.</summary>
        public static object Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
