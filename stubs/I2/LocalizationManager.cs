// Stand-in for the I2.Loc localization library's LocalizationManager: reads the game's terms file (Resources/Localization.tsv beside the program) once, in its only language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static Dictionary<string, string> _terms;
        private static string _currentLanguage;
        private static string _currentLanguageCode;

        /// <summary>The language name of the file's header, e.g. "English" for "English [en]".</summary>
        public static string CurrentLanguage
        {
            get
            {
                Load();
                return _currentLanguage;
            }
        }

        /// <summary>The code in brackets in the file's header, e.g. "en".</summary>
        public static string CurrentLanguageCode
        {
            get
            {
                Load();
                return _currentLanguageCode;
            }
        }

        /// <summary>The term's text, or null for an unknown term.</summary>
        public static string GetTranslation(string term)
        {
            Load();
            return _terms.TryGetValue(term, out var text) ? text : null;
        }

        private static void Load()
        {
            if (_terms != null)
            {
                return;
            }

            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.tsv"));
            var language = lines[0].Split('\t')[1];
            var codeStart = language.IndexOf('[');
            _currentLanguage = language.Substring(0, codeStart).Trim();
            _currentLanguageCode = language.Substring(codeStart + 1, language.IndexOf(']') - codeStart - 1);
            _terms = lines.Skip(1).Where(line => line.Contains('\t')).Select(line => line.Split('\t'))
                .ToDictionary(columns => columns[0], columns => columns[1]);
        }
    }
}
