using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// A colour as a Vector3 (r, g, b) and back, for averaging and easing colours with vector maths.
	/// </summary>
	public static class ColorExtensions
	{
		/// <summary>
		/// r, g and b as x, y and z; alpha is dropped.
		/// </summary>
		public static Vector3 ToVector3(this Color color)
		{
			return new Vector3(color.r, color.g, color.b);
		}

		/// <summary>
		/// x, y and z as r, g and b, fully opaque.
		/// </summary>
		public static Color ToColor(this Vector3 vector)
		{
			return new Color(vector.x, vector.y, vector.z, 1f);
		}
	}
}
