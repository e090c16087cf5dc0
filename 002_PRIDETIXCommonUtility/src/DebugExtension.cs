/*
 * Both families share two private builders, Point and Circle, which hand each line segment to a
 * callback. The same shape therefore goes either to Debug.DrawLine, with a colour, duration and
 * depth test, or to Gizmos.DrawLine under Gizmos.color. Bounds, arrows and capsules are put
 * together from lines in the same way. Each Gizmos method that takes a colour sets Gizmos.color
 * and puts the previous colour back afterwards, so callers keep their own colour for what they
 * draw next.
 */
using System;
using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Debug shapes made of lines: the Debug* methods draw with Debug.DrawLine (for a duration, from any
	/// code), the Draw* methods with Gizmos (from OnDrawGizmos).
	/// </summary>
	public static class DebugExtension
	{
		/// <summary>
		/// Each circle is drawn as this many straight lines.
		/// </summary>
		private const int CircleSegments = 32;

		#region Debug
		public static void DebugPoint(this Vector3 position, Color color, float scale = 1f, float duration = 0f, bool depthTest = true)
		{
			Point(position, scale, (a, b) => Debug.DrawLine(a, b, color, duration, depthTest));
		}

		public static void DebugBounds(Bounds bounds, Color color, float duration = 0f, bool depthTest = true)
		{
			Vector3 c = bounds.center;
			Vector3 e = bounds.extents;
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				// Bit 0 of i picks the x side, bit 1 the y side and bit 2 the z side; for example
				// i = 5 (binary 101) is the corner at (+x, -y, +z).
				corners[i] = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
			}
			for (int i = 0; i < 8; i++)
			{
				// Each corner joins the corners that differ from it in one axis.
				for (int bit = 1; bit < 8; bit <<= 1)
				{
					// Drawing only from the corner whose bit is clear draws each edge once: 8
					// corners times 3 axes, halved, gives the box's 12 edges.
					if ((i & bit) == 0)
					{
						Debug.DrawLine(corners[i], corners[i | bit], color, duration, depthTest);
					}
				}
			}
		}

		public static void DebugCircle(Vector3 position, Vector3 up, Color color, float radius = 1f, float duration = 0f, bool depthTest = true)
		{
			Circle(position, up, radius, (a, b) => Debug.DrawLine(a, b, color, duration, depthTest));
		}

		public static void DebugCircle(Vector3 position, float radius = 1f, float duration = 0f, bool depthTest = true)
		{
			DebugCircle(position, Vector3.up, Color.white, radius, duration, depthTest);
		}

		/// <summary>
		/// A white debug line along direction from position, with a head at its end.
		/// </summary>
		public static void DebugArrow(this Vector3 position, Vector3 direction, float duration = 0f, bool depthTest = true)
		{
			Vector3 tip = position + direction;
			Debug.DrawLine(position, tip, Color.white, duration, depthTest);
			// The head is skipped for a zero direction, which LookRotation cannot turn into a
			// rotation.
			if (direction.sqrMagnitude > 0f)
			{
				Quaternion look = Quaternion.LookRotation(direction);
				float head = direction.magnitude * 0.25f;
				// Turning forward by 160 degrees either way about the arrow's local up points each
				// head line back along the shaft, 20 degrees off it, a quarter of the arrow's
				// length long.
				Debug.DrawLine(tip, tip + look * Quaternion.Euler(0f, 160f, 0f) * Vector3.forward * head, Color.white, duration, depthTest);
				Debug.DrawLine(tip, tip + look * Quaternion.Euler(0f, -160f, 0f) * Vector3.forward * head, Color.white, duration, depthTest);
			}
		}
		#endregion

		#region Gizmos
		public static void DrawPoint(Vector3 position, float scale = 1f)
		{
			// Gizmos.DrawLine is passed as the line callback, so this overload draws in whatever
			// Gizmos.color already holds.
			Point(position, scale, Gizmos.DrawLine);
		}

		public static void DrawPoint(this Vector3 position, Color color, float scale = 1f)
		{
			Color previous = Gizmos.color;
			Gizmos.color = color;
			DrawPoint(position, scale);
			Gizmos.color = previous;
		}

		public static void DrawCircle(Vector3 position, Vector3 up, Color color, float radius = 1f)
		{
			Color previous = Gizmos.color;
			Gizmos.color = color;
			Circle(position, up, radius, Gizmos.DrawLine);
			Gizmos.color = previous;
		}

		public static void DrawCircle(this Vector3 position, Color color, float radius = 1f)
		{
			DrawCircle(position, Vector3.up, color, radius);
		}

		public static void DrawCircle(Vector3 position, float radius = 1f)
		{
			DrawCircle(position, Vector3.up, Color.white, radius);
		}

		/// <summary>
		/// A line along direction from position with a head at its end.
		/// </summary>
		public static void DrawArrow(Vector3 position, Vector3 direction, Color color)
		{
			Color previous = Gizmos.color;
			Gizmos.color = color;
			Vector3 tip = position + direction;
			Gizmos.DrawLine(position, tip);
			if (direction.sqrMagnitude > 0f)
			{
				Quaternion look = Quaternion.LookRotation(direction);
				float head = direction.magnitude * 0.25f;
				Gizmos.DrawLine(tip, tip + look * Quaternion.Euler(0f, 160f, 0f) * Vector3.forward * head);
				Gizmos.DrawLine(tip, tip + look * Quaternion.Euler(0f, -160f, 0f) * Vector3.forward * head);
			}
			Gizmos.color = previous;
		}

		/// <summary>
		/// A capsule whose end spheres are centred on start and end.
		/// </summary>
		public static void DrawCapsule(Vector3 start, Vector3 end, Color color, float radius = 1f)
		{
			Color previous = Gizmos.color;
			Gizmos.color = color;
			Vector3 axis = end - start;
			// A zero-length capsule falls back to world up, so its end circles still get a plane.
			Vector3 up = axis.sqrMagnitude > 0f ? axis.normalized : Vector3.up;
			Circle(start, up, radius, Gizmos.DrawLine);
			Circle(end, up, radius, Gizmos.DrawLine);
			// side is a radius-long vector at right angles to the axis; the helper switches from
			// up to right when the axis is nearly vertical, because crossing two parallel vectors
			// gives zero.
			Vector3 side = Vector3.Cross(up, Mathf.Abs(up.y) < 0.99f ? Vector3.up : Vector3.right).normalized * radius;
			Vector3 across = Vector3.Cross(up, side);
			// Four lines, 90 degrees apart around the axis, join the two end circles.
			foreach (Vector3 offset in new[] { side, -side, across, -across })
			{
				Gizmos.DrawLine(start + offset, end + offset);
			}
			// These two lines reach one radius past end and past start, marking the tips of the
			// end caps.
			Gizmos.DrawLine(end, end + up * radius);
			Gizmos.DrawLine(start, start - up * radius);
			Gizmos.color = previous;
		}
		#endregion

		private static void Point(Vector3 position, float scale, Action<Vector3, Vector3> line)
		{
			// Each of the three axis lines is scale long and centred on position; for example,
			// scale 1 reaches 0.5 on either side.
			float half = scale * 0.5f;
			line(position - Vector3.right * half, position + Vector3.right * half);
			line(position - Vector3.up * half, position + Vector3.up * half);
			line(position - Vector3.forward * half, position + Vector3.forward * half);
		}

		private static void Circle(Vector3 position, Vector3 up, float radius, Action<Vector3, Vector3> line)
		{
			up = up.sqrMagnitude > 0f ? up.normalized : Vector3.up;
			// forward is the circle's first radius, at right angles to up and radius long; the
			// helper axis changes for a near-vertical up for the same reason as in DrawCapsule.
			Vector3 forward = Vector3.Cross(up, Mathf.Abs(up.y) < 0.99f ? Vector3.up : Vector3.right).normalized * radius;
			Vector3 previous = position + forward;
			for (int i = 1; i <= CircleSegments; i++)
			{
				// Each step turns forward by 360 / 32 = 11.25 degrees; at i = 32 it has turned a
				// full 360 degrees, so the last line closes back on the first point.
				Vector3 next = position + Quaternion.AngleAxis(360f * i / CircleSegments, up) * forward;
				line(previous, next);
				previous = next;
			}
		}
	}
}
