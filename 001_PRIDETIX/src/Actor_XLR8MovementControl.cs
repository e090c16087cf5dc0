/*
 * Replaces player steering while super speed is in Tier1. Stick input steers a heading whose turns
 * are smoothed. Speed is fixed at 30 units, scaled by superSpeedSpeed and made camera-relative.
 * Outside Tier1 it stores the raw input as the heading and defers to the base controller. After a
 * rail grind ends, the final movement is blended toward the grind exit direction at run speed, and
 * that pull fades over 1.5 seconds.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class Actor_XLR8MovementControl : Actor_PlayerMovementControl {
	public SecureEvent takeOffEvent { get; private set; } = new SecureEvent();
	
	private Actor_RailGrind _railGrind;
	private Actor_SuperSpeed _superSpeed;
	
	private Vector3 _lastGrindForward;
	private float _timeSinceGrinding;
	private Vector3 _currentMoveForward;
	private bool _stopped;
	private float _rotationVelocity;
	private float _currentRotation;
	public float superSpeedSpeed { get; private set; }
	
	public override void AssignActorReferences(Actor newActor) {
		base.AssignActorReferences(newActor);
		_railGrind = GetBehaviour<Actor_RailGrind>();
		_superSpeed = GetBehaviour<Actor_SuperSpeed>();
		
		if (_railGrind != null) {
			_railGrind.grindEndedEvent.AddListener(GrindEndedReceived);
		}
	}
	
	public override void InitializeBehaviour(Actor newActor) {
		base.InitializeBehaviour(newActor);
		// Starting far past 1.5 seconds keeps the post-grind blend at zero until a grind actually
		// ends.
		_timeSinceGrinding = 100.0f;
	}
	
	protected override void MovementControl() {
		if (CanMove()) {
			Vector3 input = new Vector3(_input.inputSystem_Character.moveAxis.x, 0.0f, _input.inputSystem_Character.moveAxis.y);
			if (_superSpeed != null && _superSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.Tier1) {
				// Below the 0.15 deadzone speed decays at 1 per second; from full speed it falls
				// under 0.2 after 0.8 seconds, which marks the actor stopped.
				if (input.magnitude < 0.15f) {
					superSpeedSpeed = Mathf.MoveTowards(superSpeedSpeed, 0.0f, Time.deltaTime);
					
					if (superSpeedSpeed < 0.2f) {
						_stopped = true;
					} else {
						_stopped = false;
					}
				} else {
					// Any input past the deadzone restores full speed at once.
					superSpeedSpeed = 1.0f;
					
					// Restarting from a stop snaps the heading straight to the input and fires
					// takeOffEvent, instead of smoothing from the old direction.
					if (_stopped) {
						takeOffEvent.Invoke();
						_stopped = false;
						_currentMoveForward = input.normalized;
						_currentRotation = _currentMoveForward.XZ().AngleInDegrees();
					} else {
						float desiredRotation = input.normalized.XZ().AngleInDegrees();
						// Turning is smoothed over about 0.2 seconds, then the heading converts
						// back to a direction vector.
						_currentRotation = Mathf.SmoothDampAngle(_currentRotation, desiredRotation, ref _rotationVelocity, 0.2f, float.PositiveInfinity, Time.deltaTime);
						_currentMoveForward = _currentRotation.AngleToVector3Direction();
					}
				}
				
				Transform referenceTransform = actor.transform;
				if (_cameraYawRotator != null) {
					referenceTransform = _cameraYawRotator;
				}
				// The heading is taken relative to the camera yaw when one exists, else the actor
				// itself.
				_userInputMovement.movement = referenceTransform.TransformDirection(_currentMoveForward * superSpeedSpeed * 30.0f);
			} else {
				superSpeedSpeed = 0.0f;
				
				if (input.magnitude < 0.15f) {
					_stopped = true;
				} else {
					_stopped = false;
				}
				
				// Heading state is kept in step with raw input here, so entering Tier1 starts from
				// the current stick direction with no leftover turn velocity.
				_rotationVelocity = 0.0f;
				_currentMoveForward = input;
				_currentRotation = input.normalized.XZ().AngleInDegrees();
				
				base.MovementControl();
			}
		} else {
			_userInputMovement.movement = Vector3.zero;
			_movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
		}
		
		// Counts up and is capped at 10, which is enough since only the first 1.5 seconds matter.
		_timeSinceGrinding = Mathf.MoveTowards(_timeSinceGrinding, 10.0f, Time.deltaTime);
		// The blend weight falls from 1 at grind end to 0 at 1.5 seconds; at 0.75 seconds movement
		// is half input, half grind exit.
		float amount = Mathf.Clamp01(ExtraMath.Map(_timeSinceGrinding, 0.0f, 1.5f, 1.0f, 0.0f));
		_userInputMovement.movement = Vector3.Lerp(_userInputMovement.movement, _lastGrindForward * _runSpeed, amount);
	}
	
	private void GrindEndedReceived(GrindRail grindRail) {
		_timeSinceGrinding = 0.0f;
		// The exit direction is the actor's forward, bent halfway toward the camera-relative stick
		// direction if the stick is pushed past 0.2.
		_lastGrindForward = actor.transform.forward;
		if (_input != null) {
			if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.2f) {
				Vector3 input = new Vector3(_input.inputSystem_Character.moveAxis.x, 0.0f, _input.inputSystem_Character.moveAxis.y);
				if (_camera != null) {
					input = _camera.yawRotator.TransformDirection(input);
				}
				_lastGrindForward = Vector3.Lerp(_lastGrindForward, input, 0.5f);
			}
		}
	}
}
