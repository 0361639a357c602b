// Stand-in for the Spine runtime's Unity components (SkeletonDataAsset, SkeletonGraphic, SkeletonAnimation, SkeletonAnimator, SkeletonExtensions, the attributes): animation state and slots from the data the host made.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : PropertyAttribute
    {
    }

    /// <summary>A skeleton's animations with their durations, and its slot names.</summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        internal Dictionary<string, float> AnimationDurations { get; set; }

        internal string[] SlotNames { get; set; }

        /// <summary>An unknown animation lasts 0 seconds.</summary>
        internal static float GetDuration(SkeletonDataAsset data, string animationName) =>
            data && animationName != null && data.AnimationDurations.TryGetValue(animationName, out var duration) ? duration : 0f;
    }

    /// <summary>A UI skeleton: its animation state runs on unscaled time, so it animates while the game is paused.</summary>
    public class SkeletonGraphic : Graphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        private AnimationState _animationState;

        public AnimationState AnimationState => _animationState ??= new AnimationState(animationName => SkeletonDataAsset.GetDuration(skeletonDataAsset, animationName));

        public void Update(float deltaTime) => AnimationState.Update(deltaTime);

        private void Update() => Update(Time.unscaledDeltaTime);
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private AnimationState _animationState;

        public AnimationState AnimationState => _animationState ??= new AnimationState(animationName => SkeletonDataAsset.GetDuration(skeletonDataAsset, animationName));

        /// <summary>The name of the animation on track 0, or null.</summary>
        public string AnimationName => AnimationState.GetCurrent(0)?.AnimationName;

        private void Update() => AnimationState.Update(Time.deltaTime);
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        private Skeleton _skeleton;

        public Skeleton skeleton => _skeleton ??= new Skeleton(skeletonDataAsset ? skeletonDataAsset.SlotNames : new string[0]);
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.R = color.r;
            slot.G = color.g;
            slot.B = color.b;
            slot.A = color.a;
        }
    }
}
