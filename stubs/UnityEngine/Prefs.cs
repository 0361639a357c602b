// Stand-in for UnityEngine.PlayerPrefs: key/value pairs kept in a text file, so a later start reads what an earlier one saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath => Path.Combine(EngineLoop.PrefsFolder, "PlayerPrefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t', 2);
                        if (parts.Length == 2) _values[parts[0]] = parts[1];
                    }
                }
                return _values;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        /// <summary>
        /// Unity keeps changes in memory until Save or a normal quit. Here every Set, and every
        /// DeleteKey that removes something, rewrites the whole file at once.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Written at every change, so nothing is lost when the process ends.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(EngineLoop.PrefsFolder);
            File.WriteAllLines(FilePath, Values.Select(p => $"{p.Key}\t{p.Value}"));
        }

        internal static void Reload() => _values = null;
    }

    public static partial class EngineLoop
    {
        private static string _prefsFolder;

        /// <summary>Where PlayerPrefs.txt lives; by default the program's own folder.</summary>
        public static string PrefsFolder
        {
            get => _prefsFolder ?? AppContext.BaseDirectory;
            set
            {
                _prefsFolder = value;
                PlayerPrefs.Reload();
            }
        }
    }
}
