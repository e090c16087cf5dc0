using UnityEngine;
using PRIDETIX.Common.Utility;

/// <summary>	An event for when an FreeRunElement object is added or removed.
/// 			Sends the FreeRunElement as an argument.
/// 			WARNING - Don't use this for saving objects at this point. Will need to pass in level file GUID for unique object identification. </summary>
public class FreeRunElementEvent : SecureEvent<FreeRunElement> { }

/// <summary>
/// Base class for free-run grab points. An element holds at most one actor at a time.
/// </summary>
public class FreeRunElement : MonoBehaviour
{
	#region Variables

	[SerializeField] private float _extraCameraRotation = 0.0f;
	[SerializeField] private FreeRunElement _jumpPoint = null;
	[SerializeField] private bool _disallowJumpOn = false;

	// Properties
	public float extraCameraRotation { get { return _extraCameraRotation; } }
	public FreeRunElement jumpPoint { get { return _jumpPoint; } }
	public bool disallowJumpOn { get { return _disallowJumpOn; } }

	public bool occupied { get { return _occupiedActor != null; } }

	// Protected
	protected Actor _occupiedActor = null;

	#endregion

	#region Methods

	/// <summary>
	/// Overwrites any current occupant, so callers are expected to check CanOccupy first.
	/// </summary>
	public virtual void Occupy(Actor actor)
	{
		_occupiedActor = actor;
	}

	public virtual void Leave()
	{
		_occupiedActor = null;
	}

	public bool CanOccupy()
	{
		if (_occupiedActor != null)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary> Virtual functions to designate elements position/rotation when grapping onto it. </summary>
	public virtual Vector3 GetGrabPosition()
	{
		return transform.position;
	}

	public virtual float GetGrabRotation(Actor actor, ref bool rotationReversed)
	{
		rotationReversed = false;
		return transform.eulerAngles.y;
	}

	public virtual float GetCameraRotation(Actor actor)
	{
		return transform.eulerAngles.y;
	}

	protected virtual void OnDrawGizmos()
	{
		// Draw Connection to Jump On Element
		if (_jumpPoint != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(transform.position, _jumpPoint.transform.position);
		}
	}

	#endregion
}
