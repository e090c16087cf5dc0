/*
 * Specialised free-run grab points override where an actor grabs on, which yaw it faces and which
 * yaw the camera takes. Each picks between two facings by comparing the actor's direction with the
 * element's axes in the horizontal plane. Balance and swing poles flip when the actor approaches
 * from the far side and report that through rotationReversed. Landing points never record an
 * occupant, and wall points place the grab height in world units.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class FreeRun_BalancePole : FreeRunElement
{
	#region Variables

	[SerializeField] private Vector3 positionOffset = Vector3.zero;

	#endregion

	#region Debug

	void OnDrawGizmosSelected()
	{
		DebugExtension.DrawArrow(GetGrabPosition(), transform.forward * 2.0f, Color.yellow);
		DebugExtension.DrawArrow(GetGrabPosition(), -transform.forward * 2.0f, Color.yellow);
		DebugExtension.DebugPoint(GetGrabPosition(), Color.yellow, 0.5f);
	}

	public override Vector3 GetGrabPosition()
	{
		return transform.TransformPoint(positionOffset);
	}

	public override float GetGrabRotation(Actor actor, ref bool rotationReversed)
	{
		// Vector2.Angle on XZ gives 0 to 180 degrees; e.g. pole yaw 0 and actor facing yaw 150
		// gives 150 > 90, so the grab yaw becomes 180 and rotationReversed is set.
		if (Mathf.Abs(Vector2.Angle(actor.transform.forward.XZ(), transform.forward.XZ())) > 90.0f)
		{
			rotationReversed = true;
			
			return transform.eulerAngles.y + 180.0f;
		}
		else
		{
			rotationReversed = false;

			return transform.eulerAngles.y;
		}
	}

	public override float GetCameraRotation(Actor actor)
	{
		// Camera sits 15 degrees off the grab facing, using the same over-90-degree test to pick
		// the side.
		float cameraRotationOffset = 15.0f;

		if (Mathf.Abs(Vector2.Angle(actor.transform.forward.XZ(), transform.forward.XZ())) > 90.0f)
		{
			return transform.eulerAngles.y + 180.0f + cameraRotationOffset;
		}
		else
		{
			return transform.eulerAngles.y + cameraRotationOffset;
		}
	}

	#endregion
}
public class FreeRun_LandingPoint : FreeRunElement
{
	#region Debug

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		DebugExtension.DebugPoint(GetGrabPosition(), Color.yellow, 0.5f);
	}

	/// <summary>
	/// Empty override: the actor is never stored, so occupied stays false and CanOccupy keeps
	/// returning true.
	/// </summary>
	public override void Occupy(Actor actor)
	{
		
	}

	#endregion
}
public class FreeRun_SwingPole : FreeRunElement
{
	#region Variables

	[SerializeField] private Vector3 positionOffset = Vector3.zero;
	[SerializeField] private FreeRunElement _reverseJumpPoint = null;

	public FreeRunElement reverseJumpPoint { get { return _reverseJumpPoint; } }
	#endregion

	#region Debug

	void OnDrawGizmosSelected()
	{
		DebugExtension.DebugPoint(GetGrabPosition(), Color.yellow, 0.5f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(transform.position - transform.forward * 0.4f, transform.position + transform.right - transform.forward * 0.4f);

		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position - transform.forward * 0.4f, transform.position - transform.right - transform.forward * 0.4f);
	}

	public override Vector3 GetGrabPosition()
	{
		return transform.TransformPoint(positionOffset);
	}

	public override float GetGrabRotation(Actor actor, ref bool rotationReversed)
	{
		// Compares the actor's right axis with the pole's forward and returns yaw plus or minus
		// 90, so the actor faces along the pole's right or left.
		if (Mathf.Abs(Vector2.Angle(actor.transform.right.XZ(), transform.forward.XZ())) > 90.0f)
		{
			rotationReversed = true;

			return transform.eulerAngles.y + 90.0f;
		}
		else
		{
			rotationReversed = false;

			return transform.eulerAngles.y - 90.0f;
		}
	}

	public override float GetCameraRotation(Actor actor)
	{
		float cameraRotationOffset = 15.0f;

		// Side test uses actor forward against pole right; the 15-degree offset flips sign, and
		// extraCameraRotation is added either way.
		if (Mathf.Abs(Vector2.Angle(actor.transform.forward.XZ(), transform.right.XZ())) > 90.0f)
		{
			return transform.eulerAngles.y - cameraRotationOffset + extraCameraRotation;
		}
		else
		{
			return transform.eulerAngles.y + cameraRotationOffset + extraCameraRotation;
		}
	}

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if(_reverseJumpPoint != null)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(_reverseJumpPoint.transform.position + transform.forward * 0.2f, transform.position + transform.forward * 0.2f);
		}
	}

	#endregion
}
public class FreeRun_WallPoint : FreeRunElement
{
	#region Variables

	[SerializeField] private Vector3 positionOffset = Vector3.zero;

	#endregion

	#region Debug

	void OnDrawGizmosSelected()
	{
		DebugExtension.DebugPoint(GetGrabPosition(), Color.yellow, 0.5f);
		DebugExtension.DrawArrow(GetGrabPosition(), -transform.forward * 2.0f, Color.yellow);
	}

	public override Vector3 GetGrabPosition()
	{
		// Only the horizontal offset is transformed; the vertical offset is added afterwards in
		// world units, unscaled. E.g. offset (0, 1.5, 0.5) on an unrotated object scaled 2 lands 1
		// unit forward and exactly 1.5 units up.
		Vector3 localTransformedPosition = positionOffset;
		localTransformedPosition.y = 0.0f;
		Vector3 transformedPosition = transform.TransformPoint(localTransformedPosition);
		transformedPosition.y += positionOffset.y;

		return transformedPosition;
	}

	public override float GetCameraRotation(Actor actor)
	{
		// Wall points keep the base grab rotation and only turn the camera 10 degrees.
		float cameraRotationOffset = 10.0f;
		return transform.eulerAngles.y + cameraRotationOffset;
	}

	#endregion
}
