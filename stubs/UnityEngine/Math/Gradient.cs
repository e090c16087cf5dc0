// Stand-in for UnityEngine's Gradient (outside code: Unity engine).
using System;

namespace UnityEngine
{
    /// <summary>Unity's colour gradient: colour keys and alpha keys over 0..1, blended or fixed.</summary>
    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        /// <summary>
        /// Plain fields here, so editing an element of colorKeys or alphaKeys changes this
        /// gradient; Unity's properties return a copy, and edits count only once the array is
        /// assigned back.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color result = Color.white;
            GradientColorKey[] colors = colorKeys;
            if (colors != null && colors.Length > 0)
            {
                int i = Segment(colors.Length, time, j => colors[j].time);
                Color c = colors[i].color;
                if (i + 1 < colors.Length && time > colors[i].time)
                {
                    // PerceptualBlend falls to the linear RGB blend here, unlike Unity, which
                    // blends such keys in a perceptual colour space.
                    c = mode == GradientMode.Fixed
                        ? colors[i + 1].color
                        : Color.LerpUnclamped(colors[i].color, colors[i + 1].color, Fraction(colors[i].time, colors[i + 1].time, time));
                }
                result.r = c.r;
                result.g = c.g;
                result.b = c.b;
            }
            GradientAlphaKey[] alphas = alphaKeys;
            if (alphas != null && alphas.Length > 0)
            {
                int i = Segment(alphas.Length, time, j => alphas[j].time);
                float a = alphas[i].alpha;
                if (i + 1 < alphas.Length && time > alphas[i].time)
                {
                    a = mode == GradientMode.Fixed
                        ? alphas[i + 1].alpha
                        : Mathf.LerpUnclamped(alphas[i].alpha, alphas[i + 1].alpha, Fraction(alphas[i].time, alphas[i + 1].time, time));
                }
                result.a = a;
            }
            return result;
        }

        // Index of the last key at or before time (0 when time is before the first key).
        private static int Segment(int count, float time, Func<int, float> keyTime)
        {
            if (time <= keyTime(0)) { return 0; }
            int i = 0;
            while (i + 1 < count && keyTime(i + 1) <= time) { i++; }
            return i;
        }

        private static float Fraction(float t0, float t1, float time)
        {
            return t1 > t0 ? (time - t0) / (t1 - t0) : 1f;
        }

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            if (mode != other.mode || colorKeys.Length != other.colorKeys.Length || alphaKeys.Length != other.alphaKeys.Length) { return false; }
            for (int i = 0; i < colorKeys.Length; i++)
            {
                if (!colorKeys[i].Equals(other.colorKeys[i])) { return false; }
            }
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                if (!alphaKeys[i].Equals(other.alphaKeys[i])) { return false; }
            }
            return true;
        }

        public override bool Equals(object o) { return o is Gradient g && Equals(g); }
        public override int GetHashCode() { return (int)mode ^ (colorKeys.Length << 4) ^ (alphaKeys.Length << 8); }
    }
}
