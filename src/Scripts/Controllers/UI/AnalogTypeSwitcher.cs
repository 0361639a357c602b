/*
 * Switches the touch joystick on the same object between axis modes and swaps the base image to
 * match. Horizontal-only input gets the horizontal sprite, and every other mode gets the full
 * sprite.
 */
using Rewired.ComponentControls;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.UI
{
    public class AnalogTypeSwitcher : MonoBehaviour
    {
        public Image Base;
        [Header("Images")]
        public Sprite HorizontalBaseSprite;
        public Sprite FullBaseSprite;

        private TouchJoystick _joystick;
        /// <summary>
        /// Looked up on the same GameObject on first access, then cached.
        /// </summary>
        public TouchJoystick Joystick {
            get
            {
                if (_joystick == null)
                {
                    _joystick = GetComponent<TouchJoystick>();
                }
                return _joystick;
            }
        }

        public void SetAnalogType(TouchJoystick.AxisDirection type)
        {
            Joystick.axesToUse = type;
            Base.sprite = type == TouchJoystick.AxisDirection.Horizontal ? HorizontalBaseSprite : FullBaseSprite;
        }
    }
}
