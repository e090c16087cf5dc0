using UnityEngine;

/// <summary>	An event for when a grapple point is updated in a grapple zone.
/// 			Sends the GrapplePoint as an argument. </summary>
public class GrappleEvent : PRIDETIX.Common.Utility.SecureEvent<GrapplingPoint> { }

public class GrappleZone : TriggerObject
{
	#region Variables

	[SerializeField] protected GrapplingPoint _grapplingPoint = null;

	#endregion

	#region Methods

	/// <summary> Gets the default grappling point in this zone. Virtual for directional grapple zones. </summary>
	public virtual GrapplingPoint GetGrapplingPoint(Actor actor)
	{
		return _grapplingPoint;
	}

	protected virtual void OnDrawGizmos()
	{
		if(_grapplingPoint != null)
        {
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(transform.position, _grapplingPoint.transform.position);
        }
	}

	/// <summary> Useful for level generation. </summary>
	public void AssignGrapplingPoint(GrapplingPoint newGrapplingPoint)
	{
		_grapplingPoint = newGrapplingPoint;
	}

	#endregion
}
