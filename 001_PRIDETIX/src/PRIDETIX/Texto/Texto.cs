using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Texto
{
    /// <summary>
    /// The current language of the game's text, and the table of lines shipped under
    /// Resources/Texto (one TextoData a line id). The language is kept in PlayerPrefs; without a
    /// saved one it follows the system language, else English.
    /// </summary>
    public static class Texto
    {
        private const string LanguageKey = "Texto.Language";

        private static TextoLanguage? _currentLanguage;
        private static Dictionary<string, TextoData> _table;

        public static SecureEvent languageUpdatedEvent { get; } = new SecureEvent();

        public static TextoLanguage currentLanguage
        {
            get
            {
                if (_currentLanguage == null)
                {
                    int saved = PlayerPrefs.GetInt(LanguageKey, -1);
                    _currentLanguage = Enum.IsDefined(typeof(TextoLanguage), saved) ? (TextoLanguage)saved : FromSystemLanguage(Application.systemLanguage);
                }
                return _currentLanguage.Value;
            }
        }

        /// <summary>
        /// Listeners are told only when the language really changes.
        /// </summary>
        public static void SetLanguage(TextoLanguage language)
        {
            if (language == currentLanguage)
                return;

            _currentLanguage = language;
            PlayerPrefs.SetInt(LanguageKey, (int)language);
            languageUpdatedEvent.Invoke();
        }

        /// <summary>
        /// The shipped line with this id, or null.
        /// </summary>
        public static TextoData GetTableLine(string id)
        {
            // Built once, and again if the engine has unloaded the lines it holds.
            if (_table == null || _table.Values.Any(line => line == null))
            {
                _table = new Dictionary<string, TextoData>();
                foreach (TextoData line in Resources.LoadAll<TextoData>("Texto"))
                {
                    _table[string.IsNullOrEmpty(line.id) ? line.name : line.id] = line;
                }
            }
            TextoData found;
            return !string.IsNullOrEmpty(id) && _table.TryGetValue(id, out found) ? found : null;
        }

        private static TextoLanguage FromSystemLanguage(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.French: return TextoLanguage.French;
                case SystemLanguage.Italian: return TextoLanguage.Italian;
                case SystemLanguage.German: return TextoLanguage.German;
                case SystemLanguage.Spanish: return TextoLanguage.Spanish;
                case SystemLanguage.Portuguese: return TextoLanguage.BrazilianPortuguese;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified: return TextoLanguage.SimplifiedChinese;
                case SystemLanguage.Russian: return TextoLanguage.Russian;
                case SystemLanguage.Japanese: return TextoLanguage.Japanese;
                case SystemLanguage.Arabic: return TextoLanguage.Arabic;
                case SystemLanguage.Polish: return TextoLanguage.Polish;
                default: return TextoLanguage.English;
            }
        }
    }
}
