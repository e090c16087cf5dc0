// Stand-in for UnityEngine's AnimationCurve (outside code: Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Unity's keyframed curve: cubic Hermite between keys using their tangents, wrapped or clamped outside.</summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        /// <summary>The keys in time order (Unity keeps them sorted).</summary>
        public Keyframe[] keys = new Keyframe[0];
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        public int length { get { return keys == null ? 0 : keys.Length; } }

        private void SetKeys(Keyframe[] newKeys)
        {
            Keyframe[] copy = newKeys == null ? new Keyframe[0] : (Keyframe[])newKeys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            keys = copy;
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k == null || k.Length == 0) { return 0f; }
            if (k.Length == 1) { return k[0].value; }
            // Because keys is a plain field, callers can write it out of order, and the curve is
            // only re-sorted here when it is evaluated. Unity's keys property returns a copy and
            // sorts on assignment.
            for (int j = 1; j < k.Length; j++)
            {
                if (k[j].time < k[j - 1].time)
                {
                    SetKeys(k);
                    k = keys;
                    break;
                }
            }
            float start = k[0].time;
            float end = k[k.Length - 1].time;
            float span = end - start;
            if (time < start)
            {
                time = Wrap(preWrapMode, time, start, span);
            }
            else if (time > end)
            {
                time = Wrap(postWrapMode, time, start, span);
            }
            if (time <= start) { return k[0].value; }
            if (time >= end) { return k[k.Length - 1].value; }
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time) { i++; }
            return Hermite(k[i], k[i + 1], time);
        }

        private static float Wrap(WrapMode mode, float time, float start, float span)
        {
            if (span <= 0f) { return start; }
            if (mode == WrapMode.Loop) { return start + Mathf.Repeat(time - start, span); }
            if (mode == WrapMode.PingPong) { return start + Mathf.PingPong(time - start, span); }
            return time;
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            // Only time, value and tangents are read, so a weighted key is evaluated as an
            // unweighted one, whereas Unity applies the key weights.
            float dt = k1.time - k0.time;
            if (dt <= 0f) { return k1.value; }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) { return k0.value; }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart)); }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart)); }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            if (length != other.length || preWrapMode != other.preWrapMode || postWrapMode != other.postWrapMode) { return false; }
            for (int i = 0; i < length; i++)
            {
                if (!keys[i].Equals(other.keys[i])) { return false; }
            }
            return true;
        }

        public override bool Equals(object o) { return o is AnimationCurve c && Equals(c); }
        public override int GetHashCode() { return length; }
    }
}
