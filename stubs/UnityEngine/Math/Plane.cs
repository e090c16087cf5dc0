// Stand-in for UnityEngine's Plane (outside code: Unity engine).
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>Unity's plane: the points p with Dot(normal, p) + distance == 0.</summary>
    [Serializable]
    public struct Plane : IFormattable
    {
        public Vector3 normal;
        public float distance;

        public override string ToString() { return ToString(null, null); }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) { format = "F2"; }
            if (formatProvider == null) { formatProvider = CultureInfo.InvariantCulture.NumberFormat; }
            return "(normal:" + normal.ToString(format, formatProvider) + ", distance:" + distance.ToString(format, formatProvider) + ")";
        }
    }
}
