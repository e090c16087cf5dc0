using System.Collections.Generic;
using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Small geometry helpers.
	/// </summary>
	public static class ExtensionFunctions
	{
		/// <summary>
		/// The point of the segment start..end nearest to point.
		/// </summary>
		public static Vector3 NearestPointOnLine(this Vector3 point, Vector3 start, Vector3 end)
		{
			Vector3 line = end - start;
			float lengthSquared = line.sqrMagnitude;
			if (lengthSquared < Mathf.Epsilon)
			{
				return start;
			}
			float t = Mathf.Clamp01(Vector3.Dot(point - start, line) / lengthSquared);
			return start + line * t;
		}

		/// <summary>
		/// The colliders overlapping this box collider's box in the world, itself included.
		/// </summary>
		public static Collider[] OverlapBox(this BoxCollider box, int layerMask)
		{
			Vector3 halfExtents = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
			return Physics.OverlapBox(box.transform.TransformPoint(box.center), halfExtents, box.transform.rotation, layerMask);
		}

		/// <summary>
		/// Puts the controller's object at position without sweeping it there.
		/// </summary>
		public static void Teleport(this CharacterController controller, Vector3 position)
		{
			bool wasEnabled = controller.enabled;
			controller.enabled = false;
			controller.transform.position = position;
			controller.enabled = wasEnabled;
		}

		/// <summary>
		/// The x and y of a vector as a Vector2 (a viewport point without its depth).
		/// </summary>
		public static Vector2 XY(this Vector3 vector)
		{
			return new Vector2(vector.x, vector.y);
		}

		/// <summary>
		/// The flat unit direction of a heading in degrees about the up axis (0 is forward, 90 is right).
		/// </summary>
		public static Vector3 AngleToVector3Direction(this float angle)
		{
			return Quaternion.Euler(0f, angle, 0f) * Vector3.forward;
		}

		/// <summary>
		/// Puts the object and all its children on the named layer.
		/// </summary>
		public static void SetLayerRecursively(this GameObject gameObject, string layerName)
		{
			int layer = LayerMask.NameToLayer(layerName);
			foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.layer = layer;
			}
		}

		/// <summary>
		/// A random element of a list or array.
		/// </summary>
		public static T Random<T>(this IList<T> list)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// x, y and z as an array, the form save data keeps a position in.
		/// </summary>
		public static float[] ToFloatArray(this Vector3 vector)
		{
			return new[] { vector.x, vector.y, vector.z };
		}

		/// <summary>
		/// Back from ToFloatArray; missing entries read as 0.
		/// </summary>
		public static Vector3 ToVector3(this float[] values)
		{
			return new Vector3(values.Length > 0 ? values[0] : 0f, values.Length > 1 ? values[1] : 0f, values.Length > 2 ? values[2] : 0f);
		}

		/// <summary>
		/// The ground-plane part of a position: x and z as a Vector2.
		/// </summary>
		public static Vector2 XZ(this Vector3 vector)
		{
			return new Vector2(vector.x, vector.z);
		}

		/// <summary>
		/// The heading in degrees of a ground-plane direction (x, z), measured like
		/// AngleToVector3Direction: 0 along +z, 90 along +x.
		/// </summary>
		public static float AngleInDegrees(this Vector2 direction)
		{
			return Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
		}
	}
}
