/*
 * Shows a slider that animates toward new values. ShowBar sets the maximum and fills the bar, and
 * IncreaseValue, DecreaseValue and SetValue clamp each new value into the range 0 to the maximum,
 * ignoring calls while the object is inactive. Each change either starts the DoSliderOperations
 * coroutine through CoroutineController or, when one is already running, only moves its target.
 */
using System.Collections;
using Assets.Scripts.Controllers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Behaviours.Characters
{
    public class BaseBarBehaviour : MonoBehaviour
    {
        public Slider BaseSlider;

        private float _currentValue;
        private float _maxValue;
        private float _targetValue;
        private bool _coroutineInProgress;

        private Coroutine _baseBarCoroutine;

        private readonly float _effectValue = 0.15f;

        /// <summary>
        /// Setting this also writes the slider as a fraction of _maxValue, so 30 of 120 shows 0.25.
        /// </summary>
        private float CurrentValue
        {
            get => _currentValue;

            set
            {
                _currentValue = value;
                BaseSlider.value = _currentValue / _maxValue;
            }
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void ShowBar(float maxValue)
        {
            _maxValue = maxValue;
            _currentValue = maxValue;
            // Clearing the flag lets the next change start a new animation.
            _coroutineInProgress = false;
            
            BaseSlider.value = 1.0f;
            gameObject.SetActive(true);
        }

        public void HideBar()
        {
            if (_baseBarCoroutine != null) CoroutineController.StopChildCoroutine(_baseBarCoroutine);

            BaseSlider.value = 0.0f;
            gameObject.SetActive(false);
        }

        public void IncreaseValue(float value)
        {
            if (!gameObject.activeInHierarchy) return;

            // The increase is relative to the value shown now, not to a pending target.
            var newValue = _currentValue + value;
            if (newValue > _maxValue)
            {
                newValue = _maxValue;
            }

            if (_coroutineInProgress) _targetValue = newValue;
            else _baseBarCoroutine = CoroutineController.StartChildCoroutine(DoSliderOperations(newValue));
        }

        public void DecreaseValue(float value)
        {
            if (!gameObject.activeInHierarchy) return;

            var newValue = _currentValue - value;
            if (newValue < 0)
            {
                newValue = 0;
            }

            if (_coroutineInProgress) _targetValue = newValue;
            else _baseBarCoroutine = CoroutineController.StartChildCoroutine(DoSliderOperations(newValue));
        }

        public void SetValue(float value)
        {
            if (!gameObject.activeInHierarchy) return;

            var newValue = Mathf.Clamp(value, 0, _maxValue);

            if (_coroutineInProgress) _targetValue = newValue;
            else _baseBarCoroutine = CoroutineController.StartChildCoroutine(DoSliderOperations(newValue));
        }

        private IEnumerator DoSliderOperations(float newValue)
        {
            _targetValue = newValue;

            // Only one animation runs at a time. Later calls just retarget it and keep its handle,
            // so HideBar stops the running one.
            if (_coroutineInProgress) yield break;

            _coroutineInProgress = true;

            // Each fixed step closes 15% of the gap, stopping once the gap is at most 0.25 (its
            // square root at most 0.5), and then snaps to the target: 100 toward 40 goes 91, 83.35
            // and so on.
            while (Mathf.Sqrt(Mathf.Abs(_currentValue - _targetValue)) > 0.5f)
            {
                CurrentValue = Mathf.Lerp(_currentValue, _targetValue, _effectValue);

                yield return new WaitForFixedUpdate();
            }

            CurrentValue = _targetValue;
            _coroutineInProgress = false;
        }
    }
}
