// Stand-in for ArabicSupport.ArabicFixer (outside code: Arabic Support for Unity).
using System;
using System.Linq;

namespace ArabicSupport
{
    /// <summary>
    /// Makes right-to-left Arabic text show in a left-to-right renderer: text holding Arabic
    /// letters comes back with its characters in reverse order (no letter shaping).
    /// </summary>
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            if (string.IsNullOrEmpty(str) || !str.Any(c => c >= '\u0600' && c <= '\u06FF')) return str;
            var chars = str.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
