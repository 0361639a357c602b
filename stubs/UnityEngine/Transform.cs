// Stand-in for UnityEngine.Transform and RectTransform: a parent/child hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }

        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>
        /// Scales are multiplied axis by axis with no regard to rotation, while Unity derives the
        /// lossy scale from the world matrix, which skews under a rotated parent.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 right => rotation * Vector3.right;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Transform GetChild(int index) => _children[index];

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = _parent == null ? point : _parent.InverseTransformPoint(point);
            var unrotated = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(unrotated.x / _localScale.x, unrotated.y / _localScale.y, unrotated.z / _localScale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (_parent == parent) return;
            var go = gameObject;
            bool wasLive = go.IsLive;
            var oldScene = root.gameObject._scene;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;

            if (_parent != null) _parent._children.Remove(this);
            else Scenes.RemoveRoot(go);
            _parent = parent;
            if (parent != null) parent._children.Add(this);
            else Scenes.AddRoot(go, oldScene);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }

            EngineLoop.LivenessChanged(go, wasLive);
        }

        internal void CopyFrom(Transform other)
        {
            _parent = other._parent;
            _children.AddRange(other._children);
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    /// <summary>
    /// Only sizeDelta is kept here: there are no anchors, pivot or rect, and nothing lays the
    /// object out as Unity does.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
