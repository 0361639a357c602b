// Stand-in for Unity's UnityEngine.UI controls (Selectable, Button, Slider): plain components; the host clicks a button by invoking its onClick
// and drags a slider by setting its value.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>Clamped to Unity's default range 0..1; onValueChanged is raised only when the value really changes.</summary>
        public float value
        {
            get => _value;
            set
            {
                var clamped = Mathf.Clamp01(value);
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
