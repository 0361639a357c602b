using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.Common
{
    public enum AnimationTypes
    {
        Open,
        Close
    }

    public static class ArcheAnimation
    {
        /// <summary>
        /// Scales the target from one scale to another after the delay. Open activates the target
        /// first; Close deactivates it when the scaling ends, before onComplete runs.
        /// </summary>
        public static void Scale(GameObject target, Vector3 from, Vector3 to, float duration, LeanTweenType ease, float delay, AnimationTypes animationType, Action onComplete)
        {
            target.transform.localScale = from;

            if (animationType == AnimationTypes.Open)
            {
                target.SetActive(true);
            }

            LeanTween.scale(target, to, duration).setEase(ease).setDelay(delay).setOnComplete(() =>
            {
                if (animationType == AnimationTypes.Close)
                {
                    target.SetActive(false);
                }

                onComplete?.Invoke();
            });
        }
    }
}
