using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Maths helpers that Mathf lacks.
	/// </summary>
	public static class ExtraMath
	{
		/// <summary>
		/// Maps value from the range from1..to1 onto from2..to2, unclamped (a reversed range maps
		/// backwards). An empty source range gives from2.
		/// </summary>
		public static float Map(this float value, float from1, float to1, float from2, float to2)
		{
			if (Mathf.Approximately(from1, to1))
			{
				return from2;
			}
			return from2 + (value - from1) / (to1 - from1) * (to2 - from2);
		}

		/// <summary>
		/// Remainder that stays in 0..divisor-1 for negative values too, so -1 wraps to the last index.
		/// </summary>
		public static int Modulus(this int value, int divisor)
		{
			int remainder = value % divisor;
			return remainder < 0 ? remainder + divisor : remainder;
		}

		public static bool RandomBool()
		{
			return Random.Range(0, 2) == 1;
		}

		/// <summary>
		/// Turns point by angle degrees about axis through the origin.
		/// </summary>
		public static Vector3 RotatePointAroundAxis(this Vector3 point, float angle, Vector3 axis)
		{
			return Quaternion.AngleAxis(angle, axis) * point;
		}

		/// <summary>
		/// True when value lies between range.x and range.y, both ends included.
		/// </summary>
		public static bool InRange(this Vector2 range, float value)
		{
			return value >= range.x && value <= range.y;
		}

		/// <summary>
		/// The value halfway between range.x and range.y.
		/// </summary>
		public static float Midpoint(this Vector2 range)
		{
			return (range.x + range.y) * 0.5f;
		}

		/// <summary>
		/// A random value between range.x and range.y.
		/// </summary>
		public static float RandomBetween(this Vector2 range)
		{
			return Random.Range(range.x, range.y);
		}
	}
}
