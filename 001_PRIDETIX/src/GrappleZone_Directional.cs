/*
 * Grapple zone that picks between two points by actor heading: when the actor's yaw differs from
 * the zone's by more than 90 degrees it returns the reverse point, otherwise the base one.
 */
using UnityEngine;

public class GrappleZone_Directional : GrappleZone
{
	#region Variables

	[SerializeField] private GrapplingPoint _reverseGrapplePoint = null;

	#endregion

	#region Methods

	public override GrapplingPoint GetGrapplingPoint(Actor actor)
	{
		// DeltaAngle wraps: zone yaw 0 and actor yaw 200 gives -160, magnitude 160, so the reverse
		// point is used.
		if (Mathf.Abs(Mathf.DeltaAngle(actor.transform.eulerAngles.y, transform.eulerAngles.y)) > 90.0f)
		{
			return _reverseGrapplePoint;
		}
		else
		{
			return base.GetGrapplingPoint(actor);
		}
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if (_reverseGrapplePoint != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, _reverseGrapplePoint.transform.position);
		}
	}

	#endregion
}
