// Stand-in for Unity's animation (Animator, AnimatorStateInfo, AnimatorCullingMode, RuntimeAnimatorController, AnimationClip): parameters and state times, nothing is posed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        CullCompletely
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Layer i plays clip i of animationClips; a layer without a clip has a 1-second state.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; }

        internal string[] LayerNames { get; set; }

        internal float GetLayerLength(int layer) => (uint)layer < (uint)animationClips.Length ? animationClips[layer].length : 1f;
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController _runtimeAnimatorController;

        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<int, float> _layerStateStarts = new Dictionary<int, float>();
        private float _time;
        private float _stateStart;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _runtimeAnimatorController;
            set
            {
                _runtimeAnimatorController = value;
                RestartStates();
            }
        }

        public AnimatorCullingMode cullingMode { get; set; }

        public void SetBool(string name, bool value) => SetParameter(name, value);

        public void SetFloat(string name, float value) => SetParameter(name, value);

        public void SetInteger(string name, int value) => SetParameter(name, value);

        /// <summary>Restarts the state of every layer.</summary>
        public void Play(string stateName) => RestartStates();

        /// <summary>Restarts the layer's state at the given normalized time.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            _layerStateStarts[layer] = _time - normalizedTime * GetLayerLength(layer);

        /// <summary>The index of the controller's layer of that name, or -1.</summary>
        public int GetLayerIndex(string layerName) =>
            _runtimeAnimatorController ? Array.IndexOf(_runtimeAnimatorController.LayerNames, layerName) : -1;

        /// <summary>normalizedTime is the time since the layer's state last changed divided by the length of the layer's clip.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo
            {
                normalizedTime = (_time - (_layerStateStarts.TryGetValue(layerIndex, out var start) ? start : _stateStart)) / GetLayerLength(layerIndex)
            };

        private float GetLayerLength(int layer) => _runtimeAnimatorController ? _runtimeAnimatorController.GetLayerLength(layer) : 1f;

        private T GetParameter<T>(string name) => _parameters.TryGetValue(name, out var value) ? (T)value : default;

        /// <summary>A changed value moves the states on, so every layer's state restarts.</summary>
        private void SetParameter<T>(string name, T value)
        {
            if (EqualityComparer<T>.Default.Equals(GetParameter<T>(name), value))
            {
                return;
            }

            _parameters[name] = value;
            RestartStates();
        }

        private void RestartStates()
        {
            _stateStart = _time;
            _layerStateStarts.Clear();
        }

        private void Update() => _time += Time.deltaTime;
    }
}
