// Stand-in for UnityEngine's GradientColorKey (outside code: Unity engine).
using System;

namespace UnityEngine
{
    /// <summary>A colour of a Gradient at a time in 0..1.</summary>
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }
}
