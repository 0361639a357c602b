// Stand-in for the Rewired input library (ReInput, Player): one player whose actions the host sets by name; button edges and axis active times are counted between frames.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        internal static readonly Dictionary<int, string> ActionNames = new Dictionary<int, string>
        {
            [RewiredConsts.Action.Move] = "Move",
            [RewiredConsts.Action.MoveVertical] = "MoveVertical"
        };

        public static bool isReady => true;

        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        /// <summary>Called by the engine loop at the start of each frame, before any Update.</summary>
        internal static void Tick(float unscaledDeltaTime) => players.Player.Tick(unscaledDeltaTime);

        internal static void Reset() => players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            internal Player Player { get; } = new Player();

            /// <summary>The only player has id 0; any other id gives null.</summary>
            public Player GetPlayer(int playerId) => playerId == 0 ? Player : null;
        }
    }

    /// <summary>What the game reads changes only at the start of a frame, from the input the host set.</summary>
    public class Player
    {
        private readonly Dictionary<string, float> _axisInput = new Dictionary<string, float>();
        private readonly HashSet<string> _buttonInput = new HashSet<string>();
        private readonly Dictionary<string, double> _axisTimesActive = new Dictionary<string, double>();
        private Dictionary<string, float> _axes = new Dictionary<string, float>();
        private HashSet<string> _buttons = new HashSet<string>();
        private HashSet<string> _previousButtons = new HashSet<string>();

        internal Player()
        {
        }

        public bool GetButton(string actionName) => _buttons.Contains(actionName);

        public bool GetButtonDown(string actionName) => _buttons.Contains(actionName) && !_previousButtons.Contains(actionName);

        public bool GetButtonUp(string actionName) => !_buttons.Contains(actionName) && _previousButtons.Contains(actionName);

        public float GetAxis(string actionName) => _axes.TryGetValue(actionName, out var value) ? value : 0f;

        public float GetAxis(int actionId) => GetAxis(ReInput.ActionNames[actionId]);

        public float GetAxisRaw(string actionName) => GetAxis(actionName);

        public float GetAxisRaw(int actionId) => GetAxis(actionId);

        /// <summary>Seconds the axis has been non-zero without a break; 0 while it is zero.</summary>
        public double GetAxisTimeActive(string actionName) => _axisTimesActive.TryGetValue(actionName, out var time) ? time : 0d;

        internal void SetAxis(string actionName, float value) => _axisInput[actionName] = value;

        internal void SetButton(string actionName, bool isPressed)
        {
            if (isPressed)
            {
                _buttonInput.Add(actionName);
            }
            else
            {
                _buttonInput.Remove(actionName);
            }
        }

        internal void Tick(float unscaledDeltaTime)
        {
            _previousButtons = _buttons;
            _buttons = new HashSet<string>(_buttonInput);
            foreach (var axis in _axisInput)
            {
                var wasActive = GetAxis(axis.Key) != 0f;
                _axisTimesActive[axis.Key] = axis.Value == 0f ? 0d : wasActive ? _axisTimesActive[axis.Key] + unscaledDeltaTime : 0d;
            }

            _axes = new Dictionary<string, float>(_axisInput);
        }
    }
}
