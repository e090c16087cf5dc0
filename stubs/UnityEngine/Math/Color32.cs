// Stand-in for UnityEngine's Color32 (outside code: Unity engine).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Unity's RGBA colour of bytes, convertible to and from Color.</summary>
    [Serializable]
    public struct Color32 : IFormattable
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        private static byte ToByte(float value) { return (byte)Math.Round(Mathf.Clamp01(value) * 255f); }

        public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (formatProvider == null) { formatProvider = CultureInfo.InvariantCulture.NumberFormat; }
            return "RGBA(" + r.ToString(format, formatProvider) + ", " + g.ToString(format, formatProvider) + ", " + b.ToString(format, formatProvider) + ", " + a.ToString(format, formatProvider) + ")";
        }
    }
}
