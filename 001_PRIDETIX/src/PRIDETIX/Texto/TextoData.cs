using System;
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;
using TMPro;
using UnityEngine;

namespace PRIDETIX.Texto
{
    /// <summary>
    /// One line of text in every language, indexed by TextoLanguage. A line with no text of its own
    /// takes it from the shipped table line of the same id; a language left empty falls back to
    /// English. Converts to its line in the current language.
    /// </summary>
    [CreateAssetMenu(fileName = "Texto", menuName = "PRIDETIX/Texto", order = 0)]
    public class TextoData : ScriptableObject
    {
        [SerializeField] private string _id;
        [SerializeField] private List<string> _lines;

        public string id { get { return _id; } }

        public string GetLine()
        {
            return GetLine(Texto.currentLanguage);
        }

        public string GetLine(TextoLanguage language)
        {
            if (_lines.Count == 0)
            {
                TextoData tableLine = Texto.GetTableLine(_id);
                return tableLine != null && tableLine != this ? tableLine.GetLine(language) : _id;
            }

            string line = (int)language < _lines.Count ? _lines[(int)language] : null;
            return string.IsNullOrEmpty(line) ? _lines[(int)TextoLanguage.English] : line;
        }

        public override string ToString()
        {
            return GetLine();
        }

        public static implicit operator string(TextoData texto)
        {
            return texto == null ? null : texto.GetLine();
        }

        /// <summary>
        /// Puts right-to-left text in display order word by word, so format placeholders and
        /// numbers keep their own order.
        /// </summary>
        public static string ReverseText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            return string.Join(" ", text.Split(' ').Reverse().Select(ArabicFixer.Fix));
        }

        /// <summary>
        /// Lays the text out right to left for Arabic, left to right otherwise.
        /// </summary>
        public static TextMeshProUGUI EnableRtl(TextMeshProUGUI text)
        {
            text.isRightToLeftText = Texto.currentLanguage == TextoLanguage.Arabic;
            return text;
        }
    }
}
