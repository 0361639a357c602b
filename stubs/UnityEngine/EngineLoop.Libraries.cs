// Stand-in for nothing of Unity: EngineLoop's entry points for the library stand-ins (input, placeholder assets); the game's own code never calls them.
using System.Collections.Generic;
using Rewired;
using Rewired.ComponentControls;
using Spine.Unity;
using UnityEngine.Video;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        #region Input

        /// <summary>Sets an axis action of player 0 (e.g. "Move", -1 to 1); the game sees it from the next frame on.</summary>
        public static void SetAxis(string actionName, float value) => ReInput.players.Player.SetAxis(actionName, value);

        /// <summary>Holds or releases a button action of player 0 (e.g. "Jump", "SuperSpeed", "LookAround"); the game sees it from the next frame on.</summary>
        public static void SetButton(string actionName, bool isPressed) => ReInput.players.Player.SetButton(actionName, isPressed);

        /// <summary>Holds or releases a keyboard key (e.g. LeftShift); Input.GetKey answers it at once.</summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld) Input._heldKeys.Add(key);
            else Input._heldKeys.Remove(key);
        }

        /// <summary>Puts a finger on the touch joystick, or lifts it.</summary>
        public static void SetJoystickPointer(TouchJoystick joystick, bool hasPointer) => joystick.hasPointer = hasPointer;

        #endregion

        #region Placeholder assets

        public static AudioClip CreateAudioClip(string name, float length) => new AudioClip { name = name, length = length };

        public static VideoClip CreateVideoClip(string name, double length) => new VideoClip { name = name, length = length };

        public static AnimationClip CreateAnimationClip(string name, float length) => new AnimationClip { name = name, length = length };

        /// <summary>Layer i of the controller plays clip i; a layer without a clip has a 1-second state.</summary>
        public static RuntimeAnimatorController CreateAnimatorController(string name, string[] layerNames, params AnimationClip[] clips) =>
            new RuntimeAnimatorController { name = name, LayerNames = layerNames, animationClips = clips };

        /// <summary>A skeleton's animations with their durations in seconds, and its slot names.</summary>
        public static SkeletonDataAsset CreateSkeletonData(string name, IDictionary<string, float> animationDurations, params string[] slotNames) =>
            new SkeletonDataAsset { name = name, AnimationDurations = new Dictionary<string, float>(animationDurations), SlotNames = slotNames };

        #endregion

        static partial void ResetLibraries()
        {
            ReInput.Reset();
            LeanTween.Reset();
        }
    }
}
