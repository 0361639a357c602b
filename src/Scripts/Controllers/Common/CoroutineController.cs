using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers.Common
{
    /// <summary>
    /// Runs coroutines and delayed calls for any caller. The host object is made on first use and
    /// kept across scene loads, so a coroutine outlives the scene it started in.
    /// </summary>
    public class CoroutineController : MonoBehaviour
    {
        #region Private Variables

        private static CoroutineController _instance;

        #endregion

        #region Custom Functions

        private static CoroutineController Instance
        {
            get
            {
                if (!_instance)
                {
                    var host = new GameObject("CoroutineController");
                    DontDestroyOnLoad(host);
                    _instance = host.AddComponent<CoroutineController>();
                }

                return _instance;
            }
        }

        public static Coroutine StartChildCoroutine(IEnumerator routine)
        {
            return Instance.StartCoroutine(routine);
        }

        public static void StopChildCoroutine(Coroutine coroutine)
        {
            Instance.StopCoroutine(coroutine);
        }

        /// <summary>
        /// Waits in scaled game time, so the wait stands still while the game is paused.
        /// </summary>
        public static void DoAfterGivenTime(float seconds, Action action)
        {
            Instance.StartCoroutine(DoAfterGivenTimeCoroutine(seconds, action));
        }

        /// <summary>
        /// Runs the action after the next physics step; actions given in the same frame run in
        /// call order.
        /// </summary>
        public static void DoAfterFixedUpdate(Action action)
        {
            Instance.StartCoroutine(DoAfterFixedUpdateCoroutine(action));
        }

        private static IEnumerator DoAfterGivenTimeCoroutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator DoAfterFixedUpdateCoroutine(Action action)
        {
            yield return new WaitForFixedUpdate();
            action();
        }

        #endregion
    }
}
