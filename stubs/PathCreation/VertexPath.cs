// Stand-in for PathCreation.VertexPath (outside code: PathCreation asset).
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    /// <summary>
    /// A path through world-space vertices, joined by straight segments. Distances are measured
    /// along the segments; directions blend the vertex tangents across each segment.
    /// </summary>
    public class VertexPath
    {
        public readonly bool isClosedLoop;
        public readonly float length;
        /// <summary>Distance along the path at each vertex; the first is 0, the last is length.</summary>
        public readonly float[] cumulativeLengthAtEachVertex;
        /// <summary>Fraction of the length at each vertex.</summary>
        public readonly float[] times;

        private readonly Vector3[] _points;
        private readonly Vector3[] _tangents;

        /// <summary>A closed loop gets a last vertex equal to the first, so the closing segment counts.</summary>
        public VertexPath(IEnumerable<Vector3> points, bool isClosedLoop = false)
        {
            this.isClosedLoop = isClosedLoop;
            List<Vector3> list = new List<Vector3>(points);
            if (isClosedLoop && list.Count > 1 && list[0] != list[list.Count - 1])
            {
                list.Add(list[0]);
            }

            _points = list.ToArray();
            int count = _points.Length;
            cumulativeLengthAtEachVertex = new float[count];
            for (int i = 1; i < count; i++)
            {
                cumulativeLengthAtEachVertex[i] = cumulativeLengthAtEachVertex[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
            }

            length = count > 0 ? cumulativeLengthAtEachVertex[count - 1] : 0f;
            times = new float[count];
            for (int i = 0; i < count; i++)
            {
                times[i] = length > 0f ? cumulativeLengthAtEachVertex[i] / length : 0f;
            }

            _tangents = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 before = i > 0 ? (_points[i] - _points[i - 1]).normalized : Vector3.zero;
                Vector3 after = i < count - 1 ? (_points[i + 1] - _points[i]).normalized : Vector3.zero;
                if (isClosedLoop && count > 2 && (i == 0 || i == count - 1))
                {
                    // The joined ends share the tangent across the closing vertex.
                    before = (_points[count - 1] - _points[count - 2]).normalized;
                    after = (_points[1] - _points[0]).normalized;
                }

                Vector3 tangent = (before + after).normalized;
                _tangents[i] = tangent != Vector3.zero ? tangent : (after != Vector3.zero ? after : before);
            }
        }

        public int NumPoints
        {
            get { return _points.Length; }
        }

        public Vector3 GetPoint(int index)
        {
            return _points[index];
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            return GetPointAtTime(length > 0f ? dst / length : 0f, endOfPathInstruction);
        }

        public Vector3 GetPointAtTime(float t, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int index = FindSegment(t, endOfPathInstruction, out float fraction);
            return fraction <= 0f ? _points[index] : Vector3.Lerp(_points[index], _points[index + 1], fraction);
        }

        public Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int index = FindSegment(length > 0f ? dst / length : 0f, endOfPathInstruction, out float fraction);
            return fraction <= 0f ? _tangents[index] : Vector3.Lerp(_tangents[index], _tangents[index + 1], fraction).normalized;
        }

        /// <summary>Faces along the path with the world up as up.</summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            return Quaternion.LookRotation(GetDirectionAtDistance(dst, endOfPathInstruction), Vector3.up);
        }

        /// <summary>
        /// Wraps t by the instruction, then finds the segment holding it: returns its first vertex and
        /// the fraction of the way to the next (0 when t falls on the vertex).
        /// </summary>
        private int FindSegment(float t, EndOfPathInstruction endOfPathInstruction, out float fraction)
        {
            switch (endOfPathInstruction)
            {
                case EndOfPathInstruction.Loop:
                    t = Mathf.Repeat(t, 1f);
                    break;
                case EndOfPathInstruction.Reverse:
                    t = Mathf.PingPong(t, 1f);
                    break;
                default:
                    t = Mathf.Clamp01(t);
                    break;
            }

            fraction = 0f;
            int last = _points.Length - 1;
            if (last <= 0 || t <= 0f)
            {
                return 0;
            }

            if (t >= 1f)
            {
                return last;
            }

            int low = 0;
            int high = last;
            while (high - low > 1)
            {
                int middle = (low + high) / 2;
                if (t < times[middle])
                {
                    high = middle;
                }
                else
                {
                    low = middle;
                }
            }

            fraction = Mathf.InverseLerp(times[low], times[high], t);
            return low;
        }
    }
}
