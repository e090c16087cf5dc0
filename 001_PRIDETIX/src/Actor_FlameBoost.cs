/*
 * Gives the actor one airborne boost per spell off the ground, started by the jump input.
 * CanFlameBoost requires the actor to be airborne, a 1.25 s cooldown, 0.5 s since fire shooting
 * and no blocking state. A boost adds an additive movement source, a gravity freeze and a yaw
 * source to the movement groups. UpdateBehaviour scales the movement by _boostCurve over
 * _boostLength seconds, then EndBoost removes all three. Landing after a midair boost clears the
 * once-per-air flag and the cooldown.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_FlameBoost : ActorBehaviour
{
	[SerializeField]
	private float _boostPowerMin;
	[SerializeField]
	private float _boostPowerMax;
	[SerializeField]
	private float _boostLength;
	[SerializeField]
	private AnimationCurve _boostCurve;

	private Actor_Movement _movement;
	private Actor_Input _input;
	private Actor_Camera2 _camera;
	private Actor_FireShoot _fireShoot;
	private Actor_Attack _attack;
	private Actor_Transformation _transformation;
	private Actor_Conversation _conversation;
	private Actor_HealthAndDeath _healthAndDeath;
	private Actor_DeathReset _deathReset;
	private Actor_Dodge _dodge;
	private Actor_Teleport _teleport;
	private Actor_Interaction _interaction;

	private MovementSource _lateralMovementSource;
	private GravityFreeze _gravityFreeze;
	private RotationSource _rotationSource;
	/// <summary>
	/// Full boost vector; the movement source carries it scaled by _boostCurve at the normalised
	/// time _boostTimer, from 0 to 1.
	/// </summary>
	private Vector3 _boostDirection;
	private float _boostTimer;
	private Transform _yawRotator;

	/// <summary>
	/// Set by a boost begun in the air; it blocks further boosts until landing or
	/// RefreshMidairBoost.
	/// </summary>
	private bool _midairBoosted;
	/// <summary>
	/// A press within 0.2 s of a jump is held here and retried each frame until that window passes.
	/// </summary>
	private bool _doubleTapQueued;

	public float timeSinceFlameBoost { get; private set; }
	public bool boosting { get; private set; }
	public bool boostedFromGround { get; private set; }
	public SecureEvent forwardBoostEvent { get; private set; } = new();
	public FloatEvent upBoostEvent { get; private set; } = new();
	public SecureEvent cancelBoostEvent { get; private set; } = new();

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		timeSinceFlameBoost = 100;
	}

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_input = GetBehaviour<Actor_Input>();
		_movement = GetBehaviour<Actor_Movement>();
		_camera = GetBehaviour<Actor_Camera2>();
		_fireShoot = GetBehaviour<Actor_FireShoot>();
		_attack = GetBehaviour<Actor_Attack>();
		_transformation = GetBehaviour<Actor_Transformation>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
		_deathReset = GetBehaviour<Actor_DeathReset>();
		_dodge = GetBehaviour<Actor_Dodge>();
		_teleport = GetBehaviour<Actor_Teleport>();
		_interaction = GetBehaviour<Actor_Interaction>();

		if (_camera != null)
		{
			_yawRotator = _camera.yawRotator;
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		//	TIMER

		timeSinceFlameBoost = Mathf.MoveTowards(timeSinceFlameBoost, 100, Time.deltaTime);

		//	BOOST HANDLING

		if (boosting)
		{
			_lateralMovementSource.movement = Vector3.Lerp(Vector3.zero, _boostDirection, _boostCurve.Evaluate(_boostTimer));

			// The timer advances by deltaTime/_boostLength, so with a length of 0.5 it reaches 1
			// after 0.5 s and the boost ends.
			_boostTimer += Time.deltaTime / _boostLength;
			if (_boostTimer >= 1)
			{
				EndBoost();
			}
		}
		// A new press is accepted while idle or in the last quarter of a boost.
		if (!boosting || (_boostTimer > 0.75f))
		{
			if (_input.inputSystem_Character.jump.onDown || _doubleTapQueued == true)
			{
				if (CanFlameBoost() == true)
				{
					if (_movement.customCharacterController.timeSinceJump < 0.2f)
					{
						_doubleTapQueued = true;
					}
					else
					{
						_doubleTapQueued = false;
						EndBoost();

						float angle = _movement.yawRotationGroup.GetFinalRotation();
						// The yaw group's final angle in degrees becomes an XZ unit vector (sin,
						// cos).
						Vector3 forward = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), 0, Mathf.Cos(angle * Mathf.Deg2Rad));

						float maxCoyoteTime = 0.5f;
						// Power falls from max to min over 0.5 s of time since grounded and is
						// clamped, so an early press gets the strongest boost.
						float powerModifier = ExtraMath.Map(_movement.customCharacterController.timeSinceGrounded, 0, maxCoyoteTime, _boostPowerMax, _boostPowerMin);
						powerModifier = Mathf.Clamp(powerModifier, _boostPowerMin, _boostPowerMax);

						// Move input above 0.5 also pushes forward at half strength; both branches
						// raise upBoostEvent with 0.
						if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.5f)
						{
							//	Forward boost
							upBoostEvent.Invoke(0);
							//	Add some forward movement if you are holding a forward input
							_boostDirection = (forward * 0.5f + Vector3.up) * powerModifier;
						}
						else
						{
							//	Up boost
							upBoostEvent.Invoke(0);
							_boostDirection = Vector3.up * powerModifier;
						}

						_lateralMovementSource = new MovementSource(new Vector3(_boostDirection.x, 0, _boostDirection.z), null, MovementPriorityLevel.FlameBoost, MovementSource.MotionType.Additive, "Flame Boost");
						_gravityFreeze = new GravityFreeze("Flame Boost");
						_rotationSource = new RotationSource(angle, RotationPriorityLevel.FlameBoost, "Flame Boost", 20);

						if (_movement != null)
						{
							_movement.movementGroup.AddMovementSource(_lateralMovementSource);
							_movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
							_movement.yawRotationGroup.AddRotationSource(_rotationSource);

							// boostedFromGround records where the boost began, and only a midair
							// start sets the once-per-air flag.
							if (_movement.customCharacterController.grounded == true)
							{
								//	Boosted from the ground
								boostedFromGround = true;
							}
							else
							{
								//	Boosted mid air
								boostedFromGround = false;
								_midairBoosted = true;
							}
						}

						timeSinceFlameBoost = 0;
						_boostTimer = 0;
						boosting = true;
					}
				}
				else
				{
					_doubleTapQueued = false;
				}
			}
		}

		if (_movement != null)
		{
			if (_movement.customCharacterController.grounded == true)
			{
				// Touching down with fall speed under 1, while a boost older than 0.15 s is still
				// running, raises cancelBoostEvent.
				if (_movement.customCharacterController.fallSpeed < 1 && timeSinceFlameBoost > 0.15f && boosting)
				{
					cancelBoostEvent.Invoke();
				}

				//	If the player was boosting, reset the timers so the player can boost again
				if (_midairBoosted == true)
				{
					_midairBoosted = false;
					// A value of 10 is past the 1.25 s cooldown, so the next spell in the air can
					// boost at once.
					timeSinceFlameBoost = 10;
				}
			}
		}
	}

	private bool CanFlameBoost()
	{
		if (_midairBoosted == true)
		{
			return false;
		}

		if (timeSinceFlameBoost < 1.25f)
		{
			return false;
		}

		if (_fireShoot != null)
		{
			if (_fireShoot.timeSinceShooting < 0.5f)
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

		if (_movement.IsGrounded())
		{
			return false;
		}

		// Rejects a press within 0.01 s of a jump.
		if (_movement.customCharacterController.timeSinceJump < 0.01f)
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

		if (_interaction != null)
		{
			if (_interaction.interacting)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Also called before each new boost; fall speed is zeroed only if a boost was running, so the
	/// actor falls from rest afterwards.
	/// </summary>
	private void EndBoost()
	{
		if (_lateralMovementSource != null)
		{
			_lateralMovementSource.Destroy();
			_lateralMovementSource = null;
		}
		if (_gravityFreeze != null)
		{
			_gravityFreeze.Destroy();
			_gravityFreeze = null;
		}
		if (_rotationSource != null)
		{
			_rotationSource.Destroy();
			_rotationSource = null;
		}
		if (boosting)
		{
			if (_movement != null)
			{
				_movement.customCharacterController.SetFallSpeed(0);
			}
			boosting = false;
		}
	}

	/// <summary>
	/// Allows another midair boost; the 1.25 s cooldown still applies.
	/// </summary>
	public void RefreshMidairBoost()
	{
		_midairBoosted = false;
	}

	public override void TerminateBehaviour()
	{
		base.TerminateBehaviour();
		EndBoost();
	}
}
