// Stand-in for Rewired's on-screen touch controls (TouchJoystick, TouchButton): plain components; the host sets whether a finger is on the joystick.
using UnityEngine;

namespace Rewired.ComponentControls
{
    public class TouchJoystick : MonoBehaviour
    {
        public enum AxisDirection
        {
            Both,
            Horizontal
        }

        public AxisDirection axesToUse { get; set; }

        public bool hasPointer { get; internal set; }
    }

    public class TouchButton : MonoBehaviour
    {
    }
}
