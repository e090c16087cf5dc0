/*
 * Runs a ground-only flamethrower on the alienAbility2 input. A press after a 0.5 s cooldown, when
 * CanShoot allows it, calls StartShooting, which pins the actor with override movement and
 * rotation sources, picks a starting aim through FindTarget and pushes a camera source.
 * UpdateBehaviour then runs a 0.25 s prewarm, steers yaw and pitch from input, and ignites
 * flammables in the overlap box. StopShooting only ends the state and fades the camera, and the
 * sources go 0.5 s later or in TerminateBehaviour. While idle it places a button prompt over a
 * nearby visible flammable.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_FireShoot : ActorBehaviour
{
	[SerializeField]
	private BoxCollider _overlapBox;
	[SerializeField]
	private Transform _cameraPitchRotator;
	[SerializeField]
	private float _pitchSpeed;
	[SerializeField]
	private float _yawSpeed;
	[SerializeField]
	private Transform _backbone;
	[SerializeField]
	private Transform _pivot;

	private Actor_Input _input;
	private Actor_Movement _movement;
	private Actor_Attack _attack;
	private Actor_Camera _cameraOld;
	private Actor_Camera2 _camera;
	private Actor_Targeting _targeting;
	private Actor_ButtonPrompt _buttonPrompt;
	private Actor_Transformation _transformation;
	private Actor_Conversation _conversation;
	private Actor_HealthAndDeath _healthAndDeath;
	private Actor_DeathReset _deathReset;
	private Actor_Dodge _dodge;
	private Actor_Teleport _teleport;
	private Actor_FlameBoost _flameBoost;
	private Actor_Interaction _interaction;

	/// <summary>
	/// Yaw source kept while shooting and for 0.5 s after; its rotation is the aimed yaw in
	/// degrees.
	/// </summary>
	private RotationSource _rotationSource;
	/// <summary>
	/// Override source with zero movement, holding the actor in place for the same span as
	/// _rotationSource.
	/// </summary>
	private MovementSource _movementSource;
	private float _turningVelocity;
	private Flammable _currentTarget;
	/// <summary>
	/// Pitch in degrees: _targetPitchRotation comes from input and is clamped to -60..40, and
	/// _currentPitchRotation follows it smoothly and feeds the rotators and backbone.
	/// </summary>
	private float _currentPitchRotation;
	private float _targetPitchRotation;
	private float _pitchRotationVelocity;
	private ButtonPrompt _fireShootButtonPrompt;
	/// <summary>
	/// Created by StartShooting; StopShooting fades it out but keeps the reference, and
	/// FixedUpdateBehaviour only moves it while shooting.
	/// </summary>
	private CameraSource _cameraSource;

	public bool shooting { get; private set; }
	public bool prewarming { get; private set; }
	public float turning { get; private set; }
	/// <summary>
	/// Seconds since the current shot began, capped at 100; it drives the 0.25 s prewarm, 0.5 s
	/// minimum hold and 0.666 s pitch-unlock thresholds.
	/// </summary>
	public float timeShooting { get; private set; }
	/// <summary>
	/// Seconds since shooting stopped, capped at 100; a new shot needs more than 0.5, and
	/// Actor_FlameBoost reads it as a cooldown too.
	/// </summary>
	public float timeSinceShooting { get; private set; }
	public SecureEvent startPrewarmEvent { get; private set; } = new ();
	public SecureEvent startFireShootEvent { get; private set; } = new ();
	public SecureEvent cancelFireShootEvent { get; private set; } = new ();

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_input = GetBehaviour<Actor_Input>();
		_movement = GetBehaviour<Actor_Movement>();
		_attack = GetBehaviour<Actor_Attack>();
		_cameraOld = GetBehaviour<Actor_Camera>();
		_camera = GetBehaviour<Actor_Camera2>();
		_buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
		_targeting = GetBehaviour<Actor_Targeting>();
		_transformation = GetBehaviour<Actor_Transformation>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
		_deathReset = GetBehaviour<Actor_DeathReset>();
		_dodge = GetBehaviour<Actor_Dodge>();
		_teleport = GetBehaviour<Actor_Teleport>();
		_flameBoost = GetBehaviour<Actor_FlameBoost>();
		_interaction = GetBehaviour<Actor_Interaction>();
		// Quitting or failing a mission ends any shot in progress.
		Missions.missionQuitEvent.AddListener(MissionQuitReceived);
		Missions.missionFailEvent.AddListener(MissionQuitReceived);
	}

	private void MissionQuitReceived(MissionData missionData)
	{
		StopShooting();
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);
		timeShooting = 0f;
		timeSinceShooting = 10f;
		prewarming = false;
		// StopShooting sets timeSinceShooting to 0, so after initialisation the 0.5 s cooldown
		// runs before a first shot.
		StopShooting();
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		// During the first 0.25 s the shot is in prewarm; when that passes, startFireShootEvent
		// fires once as prewarming clears.
		if (shooting)
		{
			timeSinceShooting = 0;
			timeShooting = Mathf.MoveTowards(timeShooting, 100, Time.deltaTime);
			if (timeShooting > 0.25f)
			{
				if (prewarming)
				{
					prewarming = false;
					startFireShootEvent.Invoke();
				}
			}
			else
			{
				prewarming = true;
			}

			// A shot lasts at least 0.5 s even on a tap; after that, releasing the button ends it,
			// while a blocking state from CanShoot ends it at any time.
			if (timeShooting > 0.5f)
			{
				if (!_input.inputSystem_Character.alienAbility2.down)
				{
					StopShooting();
				}
			}

			if (!CanShoot())
			{
				StopShooting();
			}
		}
		else
		{
			prewarming = false;
			timeShooting = 0;
			// Cooldown clock: a shot stopped at t=3 can restart from just after t=3.5.
			timeSinceShooting = Mathf.MoveTowards(timeSinceShooting, 100, Time.deltaTime);
			if (_input.inputSystem_Character.alienAbility2.down)
			{
				if (CanShoot())
				{
					if (timeSinceShooting > 0.5f)
					{
						// The prompt, if shown, is told of the press before the shot begins.
						if (_fireShootButtonPrompt != null)
						{
							_fireShootButtonPrompt.ButtonPressed();
						}
						StartShooting();
					}
				}
			}
		}


		if (shooting)
		{
			//	AIM

			float cameraRotationSpeedModifier = 1;
			if (cameraRotationSpeedModifier <= 4)
				cameraRotationSpeedModifier = ExtraMath.Map(Settings.cameraSensitivity, 0, 4, 0.2f, 1);
			else if (cameraRotationSpeedModifier > 4)
				cameraRotationSpeedModifier = ExtraMath.Map(Settings.cameraSensitivity, 0, 4, 1, 3);

			// Move-stick input above 0.15 steers the aim in place of the camera stick; mouse input
			// is always added on top with an extra factor of 20.
			bool usingKeyboard = false;
			Vector2 inputAxis = _input.inputSystem_Character.moveAxis.axis;
			if (inputAxis.magnitude > 0.15f)
			{
				usingKeyboard = true;
			}

			// Pitch keeps the value StartShooting set until 0.666 s into the shot, so an aim at a
			// found target holds briefly before input changes it.
			if (timeShooting > 0.666f)
			{
				if (usingKeyboard)
				{
					_targetPitchRotation -= _input.inputSystem_Character.moveAxis.y * _pitchSpeed * Time.deltaTime * cameraRotationSpeedModifier;
				}
				else
				{
					_targetPitchRotation -= _input.inputSystem_Character.joystickCameraAxis.y * _pitchSpeed * Time.deltaTime * cameraRotationSpeedModifier;
				}

				_targetPitchRotation -= _input.inputSystem_Character.mouseCameraAxis.y * _pitchSpeed * Time.deltaTime * cameraRotationSpeedModifier * 20;
			}

			_targetPitchRotation = Mathf.Clamp(_targetPitchRotation, -60, 40);

			// Yaw, turning and damage only run once prewarm is over.
			if (prewarming == false)
			{
				if (_rotationSource != null)
				{
					if (usingKeyboard)
					{
						_rotationSource.rotation += _input.inputSystem_Character.moveAxis.x * _yawSpeed * Time.deltaTime * cameraRotationSpeedModifier;
					}
					else
					{
						_rotationSource.rotation += _input.inputSystem_Character.joystickCameraAxis.x * _yawSpeed * Time.deltaTime * cameraRotationSpeedModifier;
					}

					_rotationSource.rotation += _input.inputSystem_Character.mouseCameraAxis.x * _yawSpeed * Time.deltaTime * cameraRotationSpeedModifier * 20;
				}

				// Keeps the movement input's yaw in line with the aimed direction.
				_movement.AlignInputYaw(_rotationSource.rotation);

				float targetTurning = 0;
				if (usingKeyboard)
				{
					targetTurning = _input.inputSystem_Character.moveAxis.x;
				}
				else
				{
					targetTurning = _input.inputSystem_Character.joystickCameraAxis.x;
				}

				targetTurning += _input.inputSystem_Character.mouseCameraAxis.x * 20;

				// Public turning value, smoothed over 0.1 s; it eases back to 0 while idle.
				turning = Mathf.SmoothDamp(turning, targetTurning, ref _turningVelocity, 0.1f);

				//	HITBOXES

				Collider[] hitColliders = (_overlapBox.OverlapBox(1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Actor")));
				// Each flammable in the box whose collider centre has a clear Ground-layer line to
				// a point 1.5 units above the actor is set on fire, every frame it stays inside.
				if (hitColliders.Length > 0)
				{
					foreach (Collider hitCollider in hitColliders)
					{
						if (hitCollider.transform.GetComponent<Flammable>())
						{
							Flammable flammable = hitCollider.transform.GetComponent<Flammable>();
							if (flammable != null)
							{
								if (flammable.IsValidTarget())
								{
									if (!Physics.Linecast(hitCollider.bounds.center, actor.transform.position + (Vector3.up * 1.5f), 1 << LayerMask.NameToLayer("Ground"), QueryTriggerInteraction.Ignore))
									{
										flammable.SetOnFire();
									}
								}
							}
						}

						// When players may attack each other, any other player actor in the box
						// loses health at powerModifier per second, which the power stat scales
						// from 1 to 3.
						if (Multiplayer.canAttackEachOther)
						{
							if (hitCollider.transform.GetComponent<Actor>() != null)
							{
								Actor otherActor = hitCollider.transform.GetComponent<Actor>();
								if (otherActor != actor && otherActor.GetComponent<Actor_Player>() != null)
								{
									Actor_HealthAndDeath healthAndDeath = otherActor.GetBehaviour<Actor_HealthAndDeath>();
									if (healthAndDeath != null)
									{
										float powerModifier = ExtraMath.Map(Stats.power, 0, Stats.GetMaxStatValue(Stats.StatType.Power), 1, 3);
										healthAndDeath.ChangeHealth(-Time.deltaTime * powerModifier);
									}
								}
							}
						}
					}
				}
			}

			// No prompt is shown while shooting.
			CleanButtonPrompt();
		}
		else
		{
			//	TURN OFF

			_targetPitchRotation = 0;

			turning = Mathf.SmoothDamp(turning, 0, ref _turningVelocity, 0.1f);
			// Sources stay for 0.5 s after a stop, so the actor remains pinned while the camera
			// fades out.
			if (timeSinceShooting > 0.5f)
			{
				if (_rotationSource != null)
				{
					_rotationSource.Destroy();
					_rotationSource = null;
				}

				if (_movementSource != null)
				{
					_movementSource.Destroy();
					_movementSource = null;
				}
			}

			// Idle prompt target: the first valid, non-enemy flammable within 5 units of a point
			// 1.5 above the actor with nothing in the way.
			if (_buttonPrompt != null)
			{
				if (CanShoot())
				{
					Flammable target = null;

					//	Find a target

					Collider[] hitColliders = Physics.OverlapSphere(actor.transform.position + (Vector3.up * 1.5f), 5, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Actor"));
					if (hitColliders.Length > 0)
					{
						foreach (Collider hitCollider in hitColliders)
						{
							if (hitCollider.transform.GetComponent<Flammable>())
							{
								Flammable flammable = hitCollider.transform.GetComponent<Flammable>();
								if (flammable != null)
								{
									if (flammable.IsValidTarget())
									{
										if (flammable is not Flammable_Enemy)
										{
											// Unit direction from the flammable to that point,
											// with rayLength keeping the distance.
											Vector3 rayOrigin = actor.transform.position + (Vector3.up * 1.5f) - flammable.transform.position;
											float rayLength = rayOrigin.magnitude;
											rayOrigin /= rayLength;
											bool blocked = false;

											var hits = Physics.RaycastAll(flammable.transform.position, rayOrigin, rayLength, 1 << LayerMask.NameToLayer("Ground"));
											var hitsList = new System.Collections.Generic.List<RaycastHit>(hits);

											// Hits are sorted nearest first; any Ground hit other
											// than the flammable's own collider counts as
											// blocking.
											hitsList.Sort((x, y) => x.distance.CompareTo(y.distance));
											foreach (var hit in hitsList)
											{
												if (hit.collider != hitCollider)
												{
													blocked = true;
													break;
												}
											}

											if (blocked == false)
											{
												target = flammable;
												break;
											}
										}
									}
								}
							}
						}
					}

					if (target != null)
					{
						Vector3 buttonPromptLocation = target.transform.TransformPoint(target.buttonPromptOffset);

						// One prompt is created, then only moved while a target keeps being found.
						if (_fireShootButtonPrompt == null)
						{
							_fireShootButtonPrompt = new ButtonPrompt("FireShoot", ButtonPromptPriorityLevel.FireShoot, "Character.AlienAbility2", buttonPromptLocation, false, false);
							_buttonPrompt.AddButtonPrompt(_fireShootButtonPrompt);
						}
						else
						{
							_fireShootButtonPrompt.UpdatePosition(buttonPromptLocation);
						}
					}
					else
					{
						CleanButtonPrompt();
					}
				}
				else
				{
					CleanButtonPrompt();
				}
			}
			else
			{
				CleanButtonPrompt();
			}
		}

		// Runs in both states; the camera rotator gets 10 degrees more pitch than the pivot.
		_currentPitchRotation = Mathf.SmoothDampAngle(_currentPitchRotation, _targetPitchRotation, ref _pitchRotationVelocity, 0.1f);
		_cameraPitchRotator.localRotation = Quaternion.Euler(_currentPitchRotation + 10, 0, 0);
		_pivot.localRotation = Quaternion.Euler(_currentPitchRotation, 0, 0);
	}

	private void CleanButtonPrompt()
	{
		if (_fireShootButtonPrompt != null)
		{
			_fireShootButtonPrompt.Destroy();
			_fireShootButtonPrompt = null;
		}
	}

	/// <summary>
	/// Turns the backbone by the current pitch on top of its existing rotation, with the axis taken
	/// from the actor's local frame into world space.
	/// </summary>
	public override void LateUpdateBehaviour()
	{
		base.LateUpdateBehaviour();

		Vector3 pitchRotation = new Vector3(_currentPitchRotation, 0, 0);
		pitchRotation = actor.transform.TransformDirection(pitchRotation);
		_backbone.Rotate(pitchRotation, Space.World);
	}

	/// <summary>
	/// While shooting, the camera source eases toward a point 2 up and 4 behind the actor, tilted
	/// by half the pitch about the actor's right axis; a factor of fixedDeltaTime×10, e.g. 0.2 at a
	/// 0.02 s step, closes that share of the gap per step.
	/// </summary>
	public override void FixedUpdateBehaviour()
	{
		base.FixedUpdateBehaviour();

		if (shooting)
		{
			if (_cameraSource != null)
			{
				Vector3 position = Vector3.up * 2f - (actor.transform.forward * 4f);
				position = ExtraMath.RotatePointAroundAxis(position, _currentPitchRotation * 0.5f, actor.transform.right);
				_cameraSource.position = Vector3.Lerp(_cameraSource.position, actor.transform.position + position, Time.fixedDeltaTime * 10);
				_cameraSource.rotation = Quaternion.Slerp(_cameraSource.rotation, Quaternion.Euler(_targetPitchRotation * 0.5f, actor.transform.rotation.eulerAngles.y, 0), Time.fixedDeltaTime * 10);
			}
		}
	}

	/// <summary>
	/// A locked-on target with a Flammable_Enemy component wins outright; otherwise each valid
	/// flammable within 5 units with a clear Ground-layer line is scored.
	/// </summary>
	private Flammable FindTarget()
	{
		//	Check for a manual target

		if (_targeting != null)
		{
			if (_targeting.targeting == true)
			{
				Flammable_Enemy targetFlammable = _targeting.currentTarget.GetComponent<Flammable_Enemy>();
				if (targetFlammable != null)
				{
					return targetFlammable;
				}
			}
		}

		//	Find a target

		Collider[] hitColliders = Physics.OverlapSphere(actor.transform.position + (Vector3.up * 1.5f), 5, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Actor"));

		Flammable target = null;
		float targetWeight = 0;

		foreach (Collider hitCollider in hitColliders)
		{
			Flammable flammable = hitCollider.transform.GetComponent<Flammable>();
			if (flammable != null)
			{
				if (flammable.IsValidTarget())
				{
					if (!Physics.Linecast(flammable.transform.position, actor.transform.position + (Vector3.up * 1.5f), 1 << LayerMask.NameToLayer("Ground")))
					{
						// Score is nearness to a point one unit ahead of the actor (1 at distance
						// 1, 0.1 at 5) plus facing (1 straight ahead, 0 behind); the highest score
						// above 0 wins, or null if none.
						float dist = Vector3.Distance(flammable.transform.position, actor.transform.position + actor.transform.forward);
						float angle = (flammable.transform.position.XZ() - actor.transform.position.XZ()).AngleInDegrees();
						float forwardAngle = Mathf.Abs(Mathf.DeltaAngle(actor.transform.eulerAngles.y, angle));
						float weight = ExtraMath.Map(dist, 1, 5, 1, 0.1f);
						weight += ExtraMath.Map(forwardAngle, 0, 180, 1, 0);

						if (weight > targetWeight)
						{
							target = flammable;
							targetWeight = weight;
						}
					}
				}
			}
		}

		return target;
	}

	/// <summary>
	/// A press can land on the frame the cooldown passes, before the idle cleanup has removed old
	/// sources, so they are destroyed here before new ones are made.
	/// </summary>
	private void StartShooting()
	{
		if (_rotationSource != null)
		{
			_rotationSource.Destroy();
			_rotationSource = null;
		}

		if (_movementSource != null)
		{
			_movementSource.Destroy();
			_movementSource = null;
		}

		if (_movement != null)
		{
			// Zero override movement pins the actor; yaw starts from the camera's yaw, and pitch
			// keeps its current target unless a target is found.
			_movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.FireShoot, MovementSource.MotionType.Override, "Fire Shoot");
			_rotationSource = new RotationSource(_camera.yawRotator.eulerAngles.y, RotationPriorityLevel.FireShoot, "Fire Shoot", 10);

			_movement.movementGroup.AddMovementSource(_movementSource);
			_movement.yawRotationGroup.AddRotationSource(_rotationSource);

			_currentTarget = FindTarget();

			if (_currentTarget != null)
			{
				_rotationSource.rotation = (_currentTarget.GetTargetPosition() - actor.transform.position).XZ().AngleInDegrees();
				// Pitch is the angle of the (horizontal distance, height difference) vector,
				// shifted by 90 degrees and scaled by 0.9.
				_targetPitchRotation = (new Vector2((_currentTarget.GetTargetPosition() - actor.transform.position).XZ().magnitude, _currentTarget.GetTargetPosition().y - actor.transform.position.y).AngleInDegrees() - 90) * 0.9f;
			}
		}

		// The previous camera source fades out over 0.25 s while the new one fades in over 0.5 s.
		if (_cameraSource != null)
		{
			_cameraSource.TransitionOut(0.25f, AnimationCurve.EaseInOut(0, 0, 1, 1));
		}

		_cameraSource = new CameraSource(CameraPriorityLevel.FireShoot, actor.transform.position - actor.transform.forward * 3, Quaternion.Euler(_targetPitchRotation, actor.transform.rotation.eulerAngles.y, 0), 60, 0, true, "FireShoot");
		Vector3 position = Vector3.up * 2f - (actor.transform.forward * 4f);
		position = ExtraMath.RotatePointAroundAxis(position, _currentPitchRotation * 0.5f, actor.transform.right);
		_cameraSource.position = actor.transform.position + position;
		_cameraSource.rotation = Quaternion.Euler(_targetPitchRotation, actor.transform.rotation.eulerAngles.y, 0);
		_camera.AddCameraSource(_cameraSource);
		_cameraSource.TransitionIn(0.5f, AnimationCurve.EaseInOut(0, 0, 1, 1));

		timeShooting = 0;
		shooting = true;
		prewarming = true;

		// Flags are set and timeShooting reset before this event, so the next update starts the
		// prewarm count from 0.
		startPrewarmEvent.Invoke();
	}

	/// <summary>
	/// When not shooting, this only fades the camera again and restarts the cooldown.
	/// </summary>
	private void StopShooting()
	{
		if (_cameraSource != null)
		{
			_cameraSource.TransitionOut(0.25f, AnimationCurve.EaseInOut(0, 0, 1, 1));
		}

		shooting = false;
		prewarming = false;
		timeSinceShooting = 0;
	}

	/// <summary>
	/// Unlike StopShooting, this removes the movement source, rotation source and prompt at once.
	/// </summary>
	public override void TerminateBehaviour()
	{
		base.TerminateBehaviour();
		StopShooting();
		if (_rotationSource != null)
		{
			_rotationSource.Destroy();
			_rotationSource = null;
		}
		if (_movementSource != null)
		{
			_movementSource.Destroy();
			_movementSource = null;
		}
		CleanButtonPrompt();
	}

	/// <summary>
	/// Needs the actor grounded and outside a cutscene, and any listed state on the other
	/// behaviours blocks it; a missing behaviour does not block.
	/// </summary>
	private bool CanShoot()
	{
		if (_movement != null)
		{
			if (!_movement.IsGrounded())
			{
				return false;
			}
		}

		if (Cutscenes.inCutscene)
		{
			return false;
		}

		if (_transformation != null)
		{
			if (_transformation.selectionWheelOpen)
			{
				return false;
			}
		}

		if (_conversation != null)
		{
			if (_conversation.gameplayStopped)
			{
				return false;
			}
		}

		if (_healthAndDeath != null)
		{
			if (_healthAndDeath.dead)
			{
				return false;
			}
		}

		if (_deathReset != null)
		{
			if (_deathReset.downed)
			{
				return false;
			}
		}

		if (_dodge != null)
		{
			if (_dodge.dodging)
			{
				return false;
			}
		}

		if (_teleport != null)
		{
			if (_teleport.teleporting)
			{
				return false;
			}
		}

		if (_flameBoost != null)
		{
			if (_flameBoost.boosting)
			{
				return false;
			}
		}

		if (_interaction != null)
		{
			if (_interaction.interacting)
			{
				return false;
			}
		}

		if (_attack != null)
		{
			if (_attack.attacking)
			{
				return false;
			}
		}

		return true;
	}
}
