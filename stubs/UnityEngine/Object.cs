// Stand-in for UnityEngine.Object: names, Unity's "fake null" after Destroy, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;
        internal readonly int _instanceId = ++_nextInstanceId;
        internal bool _destroyed;
        private string _name;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>A destroyed object compares equal to null and tests false, as in Unity.</summary>
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);


        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);

        /// <summary>The object goes at the end of the current frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj);

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        /// <summary>
        /// Every target goes to DontDestroyOnLoad through the root of its hierarchy here, whereas
        /// Unity only accepts a root GameObject, or a component on one, and gives a warning for
        /// anything else.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            Scenes.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Scenes.LoadedRoots().SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault();
    }
}
