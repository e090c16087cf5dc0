/*
 * Scene check of NearestPointOnLine: each frame finds the point on the p1–p2 line nearest v, and
 * gizmos draw the line in cyan and that point in magenta.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class LineSegmentTest : MonoBehaviour
{
	[SerializeField] private Transform v = null;
	[SerializeField] private Transform p1 = null;
	[SerializeField] private Transform p2 = null;

	private Vector3 _closestPoint;

	private void Update()
	{
		_closestPoint = v.position.NearestPointOnLine(p1.position, p2.position);
	}

	private void OnDrawGizmos()
	{
		if (p1 != null && p2 != null)
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(p1.position, p2.position);
		}

		_closestPoint.DrawPoint(Color.magenta);
	}
}
