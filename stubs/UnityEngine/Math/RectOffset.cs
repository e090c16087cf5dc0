// Stand-in for UnityEngine's RectOffset (outside code: Unity engine).
using System;

namespace UnityEngine
{
    /// <summary>Unity's left, right, top and bottom insets, e.g. a layout group's padding.</summary>
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public override string ToString()
        {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }
}
