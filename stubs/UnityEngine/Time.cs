// Stand-in for UnityEngine's Time, Debug, Application, Screen and Input: frame clocks, console logging, a 1920x1080 screen, the keys the host holds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static float _time, _deltaTime, _unscaledTime, _unscaledDeltaTime, _fixedTime;
        internal static int _frameCount;
        internal static bool _inFixedStep;

        /// <summary>Scaled seconds since the start; inside FixedUpdate, the time of the physics step.</summary>
        public static float time => _inFixedStep ? _fixedTime : _time;

        /// <summary>Scaled seconds of this frame; inside FixedUpdate, the fixed step.</summary>
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;

        public static float unscaledTime => _unscaledTime;

        public static float unscaledDeltaTime => _unscaledDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount => _frameCount;

        internal static void Reset()
        {
            _time = _deltaTime = _unscaledTime = _unscaledDeltaTime = _fixedTime = 0f;
            _frameCount = 0;
            _inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");

        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>There is no browser here: the address is printed and kept in EngineLoop.LastOpenedUrl.</summary>
        public static void OpenURL(string url)
        {
            EngineLoop.LastOpenedUrl = url;
            Console.WriteLine($"Open URL: {url}");
        }
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public enum KeyCode
    {
        LeftShift = 304
    }

    public static class Input
    {
        /// <summary>The keys the host holds (EngineLoop.SetKey); game input goes through Rewired.</summary>
        internal static readonly HashSet<KeyCode> _heldKeys = new HashSet<KeyCode>();

        /// <summary>True while the key is held.</summary>
        public static bool GetKey(KeyCode key) => _heldKeys.Contains(key);
    }
}
