// Stand-in for UnityEngine.GameObject: components, activation, hierarchy queries, Find and BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A game object keeps its components in a list and starts with a plain Transform that a
    /// RectTransform can replace in place. It registers itself as a root of the active scene and
    /// tells EngineLoop when its liveness or components change.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal Scenes.SceneData _scene;
        internal bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            Scenes.AddRoot(this, Scenes.Active);
            Scenes.Created(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        /// <summary>True while the object can receive messages: active, alive, and not part of a prefab asset.</summary>
        internal bool IsLive => !_destroyed && activeInHierarchy && !_transform.root.gameObject._scene.IsAsset;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasLive = IsLive;
            _activeSelf = value;
            EngineLoop.LivenessChanged(this, wasLive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added here. Unity also adds the
            // second and third types the attribute can name.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 == typeof(RectTransform))
                {
                    if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                }
                else if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }

            if (type == typeof(RectTransform))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }

            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
        }

        private void ReplaceTransform(RectTransform rectTransform)
        {
            var old = _transform;
            rectTransform.CopyFrom(old);
            _components[_components.IndexOf(old)] = rectTransform;
            rectTransform._gameObject = this;
            _transform = rectTransform;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rectTransform;
            foreach (var child in rectTransform._children) child._parent = rectTransform;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first, skipping inactive branches unless asked.</summary>
        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in _transform._children.ToArray())
            {
                foreach (var go in child.gameObject.Hierarchy(includeInactive)) yield return go;
            }
        }

        /// <summary>
        /// A name with slashes is compared whole here, whereas Unity's Find treats it as a path
        /// down from a root object.
        /// </summary>
        public static GameObject Find(string name) =>
            Scenes.LoadedRoots().SelectMany(r => r.Hierarchy(false)).FirstOrDefault(go => go.name == name);

        /// <summary>Calls the named method on every MonoBehaviour of this object and its active children.</summary>
        public void BroadcastMessage(string methodName)
        {
            bool received = false;
            foreach (var behaviour in GetComponentsInChildren<MonoBehaviour>())
            {
                var method = Messages.Find(behaviour.GetType(), methodName, Type.EmptyTypes);
                if (method == null) continue;
                received = true;
                method.Invoke(behaviour, null);
            }
            if (!received) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }
    }
}
