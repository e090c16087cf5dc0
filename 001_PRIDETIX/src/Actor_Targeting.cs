/*
 * Chooses an AttackTarget for the actor and keeps the actor turned toward it. FindAttackTarget
 * either searches a sphere for the candidate closest in angle to the actor's facing or a fresh
 * input direction, or it reuses the most recent target. While a target is held, UpdateBehaviour
 * points _targetDirectionObject at it and feeds that yaw into movement through a
 * targeting-priority RotationSource. When no target is held, that source is destroyed, and the
 * recent target is forgotten once more than 1.25 seconds pass after the last search.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_Targeting : ActorBehaviour
{
	[SerializeField]
	private Transform _defaultTargetDirectionObject;
	[SerializeField]
	private Transform _targetDirectionObject;
	[SerializeField]
	private float _targetRadius = 0f;

	private Actor_Movement _movement = null;
	private Actor_Input _input = null;
	private Actor_Camera _cameraOld = null;
	private Actor_Camera2 _camera = null;
	private Actor_Attack _attack = null;
	/// <summary>
	/// Created on the first targeting frame and destroyed on the first frame without a target.
	/// </summary>
	private RotationSource _rotationSource;
	private Vector3 _forcedTargetDirection;
	private Transform _yawRotator = null;
	/// <summary>
	/// Reset to 0 by FindAttackTarget and counted up to a cap of 10 each frame.
	/// </summary>
	private float _timeSinceTargeted;
	/// <summary>
	/// Survives StopTargeting, so the next FindAttackTarget can return to the same target without a
	/// new search.
	/// </summary>
	private AttackTarget _mostRecentTarget = null;

	/// <summary>
	/// World yaw of the input that last forced a fresh search.
	/// </summary>
	private float _lastInputAngle = 0f;
	/// <summary>
	/// False while attacking, which makes FindAttackTarget reuse the recent target instead of
	/// switching mid-attack.
	/// </summary>
	private bool _readyForNewTarget = false;

	public AttackTarget currentTarget { get; private set; }

	public bool targeting { get { return currentTarget != null; } }

	// used for calculating aim.
	public Transform targetDirectionObject { get { return _targetDirectionObject; } }

	public bool recentlyTargeting { get { return _mostRecentTarget != null; } }

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_movement = GetBehaviour<Actor_Movement>();
		_input = GetBehaviour<Actor_Input>();
		_cameraOld = GetBehaviour<Actor_Camera>();
		_camera = GetBehaviour<Actor_Camera2>();
		_attack = GetBehaviour<Actor_Attack>();


		// If both camera behaviours exist, Actor_Camera2's yaw rotator wins because it is assigned
		// second.
		if (_cameraOld != null)
		{
			_yawRotator = _cameraOld.yawRotator;
		}


		if (_camera != null)
		{
			_yawRotator = _camera.yawRotator;
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		currentTarget = null;
		_readyForNewTarget = true;
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		if(_attack != null)
		{
			if(!_attack.attacking)
			{
				_readyForNewTarget = true;
			}
			else
			{
				_readyForNewTarget = false;
			}
		}
		
		if (targeting)
		{
			// Flattened direction to the target; Atan2(x, z) turns it into a yaw with 0 along +Z,
			// so a target at offset (1, 0, 1) gives 45 degrees.
			Vector3 targetDirection = currentTarget.transform.position - _targetDirectionObject.position;
			targetDirection.y = 0;
			targetDirection = targetDirection.normalized;
			_targetDirectionObject.rotation = Quaternion.Euler(0, Mathf.Atan2(targetDirection.x, targetDirection.z) * Mathf.Rad2Deg, 0);

			if (_rotationSource == null)
			{
				// The source is added to the movement yaw group once; later frames only update its
				// angle and align movement input to it.
				_rotationSource = new RotationSource(_targetDirectionObject.eulerAngles.y, RotationPriorityLevel.Targeting, "Targeting", 18f);

				if(_movement != null)
				{
					_movement.yawRotationGroup.AddRotationSource(_rotationSource);
				}
			}
			else
			{
				_rotationSource.rotation = _targetDirectionObject.eulerAngles.y;
				_movement.AlignInputYaw(_rotationSource.rotation);
			}
		}
		else
		{
			// Without a target the direction object falls back to the actor's own facing.
			_targetDirectionObject.localRotation = Quaternion.identity;

			if (_rotationSource != null)
			{
				_rotationSource.Destroy();
				_rotationSource = null;
			}

			// after time, we stop allowing for the connection between the recent target and the input direction.
			if (_timeSinceTargeted > 1.25f)
			{
				_mostRecentTarget = null;
			}
		}

		_timeSinceTargeted = Mathf.MoveTowards(_timeSinceTargeted, 10f, Time.deltaTime);
	}

	/// <summary>
	/// Returns only a newly found target; it returns null when the recent target is reused or
	/// nothing is found, even though currentTarget may still hold a target.
	/// </summary>
	public AttackTarget FindAttackTarget()
	{
		bool doOldMethod = false;
		AttackTarget attackTarget = null;

		// redetermine the target
		float closestAngle = 360f;
		float forwardCheckAngle = actor.transform.eulerAngles.y;

		Vector3 inputDirection = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);
		inputDirection = _yawRotator.TransformDirection(inputDirection);

		

		// Input below 0.1 magnitude is ignored, and the search angle stays the actor's facing.
		if (inputDirection.magnitude > 0.1f)
		{
			float inputAngle = Mathf.Atan2(inputDirection.x, inputDirection.z) * Mathf.Rad2Deg;

			// A new search along the input is forced only when the input swings more than 35
			// degrees from the last forcing input; with a last angle of 0, an input of 50 degrees
			// forces one and 20 degrees does not.
			if (Mathf.Abs(Mathf.DeltaAngle(inputAngle, _lastInputAngle)) > 35.0f)
			{
				forwardCheckAngle = inputAngle;
				_lastInputAngle = forwardCheckAngle;
				doOldMethod = true;
			}
		}

		// A missing or dead recent target always forces a new search.
		if(_mostRecentTarget == null)
		{
			doOldMethod = true;
		}
		else if(_mostRecentTarget.actor != null && _mostRecentTarget.actor.GetBehaviour<Actor_HealthAndDeath>() != null && _mostRecentTarget.actor.GetBehaviour<Actor_HealthAndDeath>().dead)
		{
			doOldMethod = true;
		}

		// This overrides every case above: during an attack the recent target is reused, even when
		// it is null.
		if(!_readyForNewTarget)
		{
			doOldMethod = false;
		}

		if (doOldMethod)
		{
			// Candidates must be valid, not this actor, not dead and within 3 units of height; the
			// one with the smallest angle from forwardCheckAngle wins. DeltaAngle never exceeds
			// 180, so starting closestAngle at 360 lets the first candidate through.
			foreach (Collider col in Physics.OverlapSphere(actor.transform.position, _targetRadius))
			{
				AttackTarget colAttackTarget = col.GetComponent<AttackTarget>();

				if (colAttackTarget != null && colAttackTarget.valid && colAttackTarget.actor != actor)
				{
					if (colAttackTarget.actor != null && colAttackTarget.actor.GetBehaviour<Actor_HealthAndDeath>() != null && colAttackTarget.actor.GetBehaviour<Actor_HealthAndDeath>().dead)
					{
						continue;
					}

					Vector3 difference = colAttackTarget.transform.position - actor.transform.position;

					if (Mathf.Abs(difference.y) > 3f)
					{
						continue;
					}

					difference.y = 0f;
					difference = difference.normalized;

					float angle = Mathf.Atan2(difference.x, difference.z) * Mathf.Rad2Deg;
					float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(angle, forwardCheckAngle));

					if (deltaAngle < closestAngle)
					{
						attackTarget = colAttackTarget;
						closestAngle = deltaAngle;
					}
				}
			}

			// If no candidate is found, currentTarget keeps whatever it held before.
			if (attackTarget != null)
			{
				currentTarget = attackTarget;
				_mostRecentTarget = attackTarget;
			}
		}
		else
		{
			currentTarget = _mostRecentTarget;
		}

		// Every call restarts the 1.25 second window in which the recent target is kept.
		_timeSinceTargeted = 0f;

		return attackTarget;
	}

	public void StopTargeting()
	{
		currentTarget = null;
	}

	/// <summary>
	/// Gives the point on the target's radius nearest the actor, measured horizontally; with the
	/// actor at the origin, the target at (0, 0, 5) and a radius of 1, it returns (0, 0, 4).
	/// Without a target it returns Vector3.zero.
	/// </summary>
	public Vector3 GetTargetPosition()
	{
		if (targeting)
		{
			Vector3 targetPosition = currentTarget.transform.position;
			Vector3 difference = actor.transform.position - targetPosition;
			difference.y = 0;
			difference = difference.normalized;
			targetPosition += difference * currentTarget.radius;
			return targetPosition;
		}

		return Vector3.zero;
	}
}
