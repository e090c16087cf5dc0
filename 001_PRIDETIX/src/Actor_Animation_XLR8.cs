/*
 * Drives the XLR8 animator and mesh orientation from rail-grind and super-speed state. After the
 * base update, each frame sets the grinding flag, tilts _tiltRotator to the rail's slope and sets
 * the super-speed parameters. While at Tier1 super speed, RotateMesh replaces the base rotation so
 * the mesh faces horizontal velocity and leans with the ground. A failed super speed fires a
 * one-shot trigger through an event listener.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Actor_Animation_XLR8 : Actor_Animation_Fighter
{
	[SerializeField]
	private Transform _tiltRotator;

	private Actor_RailGrind _railGrind;

	private Actor_SuperSpeed _superSpeed;

	private Actor_XLR8MovementControl _xlr8MovementControl;

	/// <summary>
	/// Smoothed ground lean in degrees; the matching velocity fields hold Mathf.SmoothDampAngle's
	/// state between frames.
	/// </summary>
	private float _currentGroundPitchAngle;

	private float _currentGroundRollAngle;

	private float _groundPitchAngleVelocity;

	private float _groundRollAngleVelocity;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_railGrind = this.GetBehaviour<Actor_RailGrind>();
		_superSpeed = this.GetBehaviour<Actor_SuperSpeed>();
		_xlr8MovementControl = this.GetBehaviour<Actor_XLR8MovementControl>();
		if (_superSpeed != null)
		{
			_superSpeed.failSuperSpeedEvent.AddListener(FailSuperSpeedReceived);
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();
		UpdateRailGrind();
		UpdateRailTilt();
		UpdateSuperSpeed();
	}

	private void UpdateRailGrind()
	{
		if (_railGrind != null)
		{
			_animator.SetBool("XLR8/RailGrinding", _railGrind.grinding);
		}
	}

	private void UpdateRailTilt()
	{
		if (_railGrind != null)
		{
			Vector3 v = Vector3.zero;
			if (_railGrind.grinding)
			{
				if (_railGrind.grindingInReverse)
				{
					// The slope angle is offset by 90 and negated in reverse, so the pitch sign
					// follows the direction of travel along the rail.
					v.x = 0f - (new Vector2(_railGrind.railDirection.XZ().magnitude, _railGrind.railDirection.y).AngleInDegrees() - 90f);
				}
				else
				{
					v.x = new Vector2(_railGrind.railDirection.XZ().magnitude, _railGrind.railDirection.y).AngleInDegrees() - 90f;
				}
			}
			// Off the rail v stays zero, so this eases back to level; a factor of deltaTime*16
			// closes about a quarter of the gap per frame at 60 fps.
			_tiltRotator.localRotation = Quaternion.Slerp(_tiltRotator.localRotation, Quaternion.Euler(v), Time.deltaTime * 16f);
		}
		else
		{
			_tiltRotator.localRotation = Quaternion.identity;
		}
	}

	protected override void RotateMesh()
	{
		if ((_railGrind == null || !_railGrind.grinding) && _superSpeed != null && !_superSpeed.beingSpeedBoosted && _superSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.Tier1)
		{
			Vector3 vector = base.actor.GetComponent<Rigidbody>().velocity;
			vector.y = 0f;
			// At 1 unit per second of horizontal speed or less, the mesh keeps last frame's
			// rotation and the base rotation is skipped as well.
			if (!(vector.magnitude > 1f))
			{
				return;
			}
			_meshHolder.rotation = Quaternion.LookRotation(vector, Vector3.up);
			float x = 0f;
			float angle = 0f;
			if (_movement.IsGrounded())
			{
				// On flat ground the projected forward is horizontal, so 90 minus 90 gives 0;
				// ground rising 20 degrees ahead gives 70 minus 90, which is -20.
				x = Vector3.Angle(Vector3.up, Vector3.ProjectOnPlane(base.actor.transform.forward, _movement.customCharacterController.groundNormal).normalized) - 90f;
				angle = Vector3.Angle(Vector3.up, Vector3.ProjectOnPlane(base.actor.transform.right, _movement.customCharacterController.groundNormal).normalized) - 90f;
			}
			x = Mathf.Clamp(x, -45f, 45f);
			angle = Mathf.Clamp(angle, -45f, 45f);
			// When airborne the targets stay 0, so the lean relaxes to level over about 0.1
			// seconds.
			_currentGroundPitchAngle = Mathf.SmoothDampAngle(_currentGroundPitchAngle, x, ref _groundPitchAngleVelocity, 0.1f, float.PositiveInfinity, Time.deltaTime);
			_currentGroundRollAngle = Mathf.SmoothDampAngle(_currentGroundRollAngle, angle, ref _groundRollAngleVelocity, 0.1f, float.PositiveInfinity, Time.deltaTime);
			_meshHolder.Rotate(_currentPitch + _currentGroundPitchAngle, 0f, _currentRoll - _currentGroundRollAngle, Space.Self);
			return;
		}
		base.RotateMesh();
	}

	private void UpdateSuperSpeed()
	{
		if (_superSpeed != null)
		{
			if (_superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None && _movement.customCharacterController.grounded)
			{
				_animator.SetBool("XLR8/SuperSpeed", value: true);
			}
			else
			{
				_animator.SetBool("XLR8/SuperSpeed", value: false);
			}
		}
		if (_xlr8MovementControl != null)
		{
			// Moves by at most deltaTime/0.2 per frame, so a blend from 0 to 1 takes 0.2 seconds.
			_animator.SetFloat("XLR8/SuperSpeedIdleToRun", Mathf.MoveTowards(_animator.GetFloat("XLR8/SuperSpeedIdleToRun"), _xlr8MovementControl.superSpeedSpeed, Time.deltaTime / 0.2f));
		}
	}

	private void FailSuperSpeedReceived()
	{
		_animator.SetTrigger("XLR8/FailSuperSpeed");
	}

	public override void TerminateBehaviour()
	{
		base.TerminateBehaviour();
		if (_animator != null)
		{
			// Clears the looping states so the animator does not stay in grinding or super-speed
			// after termination.
			_animator.SetBool("XLR8/RailGrinding", value: false);
			_animator.SetBool("XLR8/SuperSpeed", value: false);
		}
	}
}
