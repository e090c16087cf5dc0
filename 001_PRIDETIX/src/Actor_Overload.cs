/*
 * Lets the player lock onto a nearby Overloadable, get drawn into position, and mash a button to
 * overload it. Each update either runs the active overload or, when idle, scans a sphere for an
 * Overloadable, shows a start prompt if CanOverload allows, and begins when the ability button is
 * pressed. While overloading, movement and yaw are overridden, the actor slides to the target's
 * player position and jump presses are counted. After enough hits, a delayed Overload call and a
 * camera shake follow. Dying, teleporting, tethering, mission quit or failure, and termination all
 * cancel the overload and remove its prompts, sources and camera.
 */
using FMOD.Studio;
using FMODUnity;
using PathCreation;
using PRIDETIX.Common.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;

public class Actor_Overload : ActorBehaviour
{
	[SerializeField]
	private float _radius = 1f;

	private Actor_Movement _movement;

	private Actor_Input _input;

	private Actor_Dodge _dodge;

	private Actor_Attack _attack;

	private Actor_ButtonPrompt _buttonPrompt;

	private Actor_Camera2 _camera2;

	private Actor_Transformation _transformation;

	private Actor_Conversation _conversation;

	private Actor_HealthAndDeath _healthAndDeath;

	private Actor_DeathReset _deathReset;

	private Actor_Teleport _teleport;

	private Actor_Grapple _grapple;

	private Actor_Interaction _interaction;

	private Actor_MultiplayerTether _multiplayerTether;

	private MovementSource _movementSource;

	private RotationSource _rotationSource;

	private Overloadable _hoverOverloadable;

	private ButtonPrompt _beginButtonPrompt;

	private ButtonPrompt _overchargeButtonPrompt;

	private float _timeOverloading;

	public Overloadable currentOverloadable
	{
		get;
		private set;
	}

	/// <summary>
	/// An overload is active exactly while currentOverloadable is set; CancelOverloading clears it.
	/// </summary>
	public bool overloading => currentOverloadable != null;

	private int _overchargeHitsNeeded = 15;

	/// <summary>
	/// Maps hits from 0..needed onto 0..1 via ExtraMath.Map, so 6 of 15 hits reads 0.4.
	/// </summary>
	public float overchargeAmount => ExtraMath.Map(_overchargeHits, 0f, _overchargeHitsNeeded, 0f, 1f);

	public SecureEvent overloadBeginEvent
	{
		get;
		private set;
	} = new SecureEvent();


	public SecureEvent overloadOverloadEvent
	{
		get;
		private set;
	} = new SecureEvent();


	public SecureEvent overloadHitEvent
	{
		get;
		private set;
	} = new SecureEvent();


	public SecureEvent overloadCancelEvent
	{
		get;
		private set;
	} = new SecureEvent();


	private Vector3 _startPosition;

	private float _startRotation;

	private int _overchargeHits;

	/// <summary>
	/// Counts up only once the needed hits are reached, so it times the delay before Overload is
	/// called and before the overload ends.
	/// </summary>
	private float _timeSinceOverload;

	/// <summary>
	/// Makes Overload and the camera shake run once per overload.
	/// </summary>
	private bool _overloadTriggered;

	private CameraSource _cameraSource;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_input = this.GetBehaviour<Actor_Input>();
		_movement = this.GetBehaviour<Actor_Movement>();
		_dodge = this.GetBehaviour<Actor_Dodge>();
		_attack = this.GetBehaviour<Actor_Attack>();
		_buttonPrompt = this.GetBehaviour<Actor_ButtonPrompt>();
		_camera2 = this.GetBehaviour<Actor_Camera2>();
		_transformation = this.GetBehaviour<Actor_Transformation>();
		_conversation = this.GetBehaviour<Actor_Conversation>();
		_healthAndDeath = this.GetBehaviour<Actor_HealthAndDeath>();
		_deathReset = this.GetBehaviour<Actor_DeathReset>();
		_teleport = this.GetBehaviour<Actor_Teleport>();
		_grapple = this.GetBehaviour<Actor_Grapple>();
		_interaction = this.GetBehaviour<Actor_Interaction>();
		_multiplayerTether = this.GetBehaviour<Actor_MultiplayerTether>();
		if (_teleport != null)
		{
			_teleport.teleportEndEvent.AddListener(TeleportReceived);
			_teleport.teleportStartEvent.AddListener(TeleportReceived);
		}
		if (_multiplayerTether != null)
		{
			_multiplayerTether.tetherEvent.AddListener(TeleportReceived);
		}
		if (_healthAndDeath != null)
		{
			_healthAndDeath.dieEvent.AddListener(DieReceived);
		}
		Missions.missionQuitEvent.AddListener(MissionQuitReceived);
		Missions.missionFailEvent.AddListener(MissionQuitReceived);
	}

	private void DieReceived(DamageInfo damageInfo)
	{
		if (overloading)
		{
			CancelOverloading();
		}
		CleanMovementSources();
		CleanBeginButtonPrompt();
		CleanOverchargeButtonPrompt();
		// Removes the camera immediately rather than with the 0.5-second transition used on
		// cancel.
		if (_cameraSource != null)
		{
			_cameraSource.Destroy();
			_cameraSource = null;
		}
	}

	private void TeleportReceived()
	{
		if (overloading)
		{
			CancelOverloading();
		}
		CleanMovementSources();
		CleanBeginButtonPrompt();
		CleanOverchargeButtonPrompt();
		if (_cameraSource != null)
		{
			_cameraSource.Destroy();
			_cameraSource = null;
		}
	}

	private void MissionQuitReceived(MissionData missionData)
	{
		if (overloading)
		{
			CancelOverloading();
		}
		CleanMovementSources();
		CleanBeginButtonPrompt();
		CleanOverchargeButtonPrompt();
		if (_cameraSource != null)
		{
			_cameraSource.Destroy();
			_cameraSource = null;
		}
	}

	/// <summary>
	/// Snapshots the start pose for the slide-in and resets the hit counters; _timeOverloading is
	/// not reset here and relies on the idle branch of UpdateBehaviour having zeroed it.
	/// </summary>
	public void BeginOverloading(Overloadable overloadable)
	{
		_startPosition = base.actor.transform.position;
		_startRotation = base.actor.transform.eulerAngles.y;
		_timeSinceOverload = 0f;
		_overchargeHits = 0;
		// Places the camera at the overloadable's cameraPosition and blends it in over 0.75
		// seconds with an ease-in-out curve.
		_cameraSource = new CameraSource(CameraPriorityLevel.Overloading, overloadable.cameraPosition.position, overloadable.cameraPosition.rotation, 60f, 0f, true, "Overloading");
		_camera2.AddCameraSource(_cameraSource);
		_cameraSource.TransitionIn(0.75f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
		// Set before the overloadable and listeners are notified, so overloading already reads
		// true for them.
		currentOverloadable = overloadable;
		currentOverloadable.BeginOverloading();
		overloadBeginEvent.Invoke();
	}

	private void CleanBeginButtonPrompt()
	{
		if (_beginButtonPrompt != null)
		{
			_beginButtonPrompt.Destroy();
			_beginButtonPrompt = null;
		}
	}

	private void CleanOverchargeButtonPrompt()
	{
		if (_overchargeButtonPrompt != null)
		{
			_overchargeButtonPrompt.Destroy();
			_overchargeButtonPrompt = null;
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();
		if (overloading)
		{
			// Capped at 100 so the timer cannot grow without bound during a long overload.
			_timeOverloading = Mathf.MoveTowards(_timeOverloading, 100f, Time.deltaTime);
			if (_movementSource == null)
			{
				// An Override source with zero motion, created lazily on the first overloading
				// frame and kept until cleaned.
				_movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Overloading, MovementSource.MotionType.Override, "Overload");
				_movement.movementGroup.AddMovementSource(_movementSource);
			}
			if (_rotationSource == null)
			{
				// Seeded with the current final yaw so the turn starts from where the actor
				// already faces.
				_rotationSource = new RotationSource(_movement.yawRotationGroup.GetFinalRotation(), RotationPriorityLevel.Overloading, "Overload", 0.1f);
				_movement.yawRotationGroup.AddRotationSource(_rotationSource);
			}
			_movement.AlignInputYaw(_rotationSource.rotation);
			// Slide fraction over 0.333 seconds: at 0.1665 seconds num is 0.5, halfway from
			// _startPosition to playerPosition; after that it stays 1 and keeps the actor at the
			// target.
			float num = Mathf.Clamp01(ExtraMath.Map(_timeOverloading, 0f, 0.333f, 0f, 1f));
			Vector3 position = Vector3.Lerp(_startPosition, currentOverloadable.playerPosition.position, num);
			base.actor.GetComponent<Rigidbody>().MovePosition(position);
			_rotationSource.rotation = Mathf.LerpAngle(_startRotation, currentOverloadable.playerPosition.eulerAngles.y, num);
			// Input and the overcharge prompt wait until the slide-in is done.
			if (_timeOverloading > 0.333f)
			{
				CleanBeginButtonPrompt();
				if (_overchargeButtonPrompt == null)
				{
					_overchargeButtonPrompt = new ButtonPrompt("Overload", ButtonPromptPriorityLevel.Overloading, "Character.Jump", currentOverloadable.overchargeButtonPromptPosition, immediateDisplay: true);
					_buttonPrompt.AddButtonPrompt(_overchargeButtonPrompt);
				}
				else
				{
					_overchargeButtonPrompt.UpdatePosition(currentOverloadable.overchargeButtonPromptPosition);
				}
				if (_overchargeHits < _overchargeHitsNeeded)
				{
					// Dodge cancels only before the hit count is reached; after that the overload
					// runs to completion.
					if (_input.inputSystem_Character.dodge.onDown)
					{
						CancelOverloading();
						return;
					}
					if (_input.inputSystem_Character.jump.onDown)
					{
						_overchargeHits++;
						overloadHitEvent.Invoke();
						if (_overchargeHits >= _overchargeHitsNeeded)
						{
							overloadOverloadEvent.Invoke();
						}
					}
				}
				else
				{
					_timeSinceOverload = Mathf.MoveTowards(_timeSinceOverload, 100f, Time.deltaTime);
					// The 1.25-second delay counts from the frame after the final hit;
					// _overloadTriggered stops repeat calls while the state has not yet become
					// Overloaded.
					if (currentOverloadable.currentState != Overloadable.OverloadableState.Overloaded && _timeSinceOverload > 1.25f && !_overloadTriggered)
					{
						_overloadTriggered = true;
						currentOverloadable.Overload();
						_camera2.ShakeCamera(1f);
					}
				}
			}
			// Ends about 0.75 seconds after Overload is called, once the timer passes 2 seconds;
			// this path also raises overloadCancelEvent.
			if (currentOverloadable.currentState == Overloadable.OverloadableState.Overloaded && _timeSinceOverload > 2f)
			{
				CancelOverloading();
			}
			return;
		}
		// Idle branch: fades out any leftover camera, resets timers and prompts, then searches for
		// a target.
		if (_cameraSource != null)
		{
			_cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			_cameraSource = null;
		}
		_timeOverloading = 0f;
		CleanOverchargeButtonPrompt();
		CleanMovementSources();
		_hoverOverloadable = null;
		_overloadTriggered = false;
		// Only colliders on the Overloadable layer within _radius are checked; the first one with
		// an Overloadable component is used.
		Collider[] array = Physics.OverlapSphere(base.actor.transform.position, _radius, 1 << LayerMask.NameToLayer("Overloadable"));
		foreach (Collider collider in array)
		{
			Overloadable component = collider.GetComponent<Overloadable>();
			if (component != null)
			{
				_hoverOverloadable = component;
				break;
			}
		}
		if (CanOverload())
		{
			if (_beginButtonPrompt == null)
			{
				_beginButtonPrompt = new ButtonPrompt("Start Overload", ButtonPromptPriorityLevel.Overloading, "Character.AlienAbility2", _hoverOverloadable.startButtonPromptPosition, immediateDisplay: false);
				_buttonPrompt.AddButtonPrompt(_beginButtonPrompt);
			}
			else
			{
				_beginButtonPrompt.UpdatePosition(_hoverOverloadable.startButtonPromptPosition);
			}
			if (_input.inputSystem_Character.alienAbility2.onDown)
			{
				_beginButtonPrompt.ButtonPressed();
				BeginOverloading(_hoverOverloadable);
			}
		}
		// Clears the start prompt once nothing is in range.
		if (_hoverOverloadable == null)
		{
			CleanBeginButtonPrompt();
		}
	}

	private void CancelOverloading()
	{
		// Only an overloadable still in the Overloading state is told to cancel; one that is
		// already Overloaded is left as it is.
		if (currentOverloadable != null && currentOverloadable.currentState == Overloadable.OverloadableState.Overloading)
		{
			currentOverloadable.CancelOverloading();
		}
		_overloadTriggered = false;
		currentOverloadable = null;
		CleanMovementSources();
		CleanOverchargeButtonPrompt();
		CleanBeginButtonPrompt();
		if (_cameraSource != null)
		{
			_cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			_cameraSource = null;
		}
		// Raised on dodge, on interruption and on normal completion alike.
		overloadCancelEvent.Invoke();
	}

	/// <summary>
	/// Requires an idle target and a grounded actor, with no open selection wheel, stopped
	/// conversation, death, downed state, dodge, teleport, grapple, interaction or attack; a
	/// missing behaviour skips its check.
	/// </summary>
	private bool CanOverload()
	{
		if (_hoverOverloadable == null)
		{
			return false;
		}
		if (_hoverOverloadable.currentState != Overloadable.OverloadableState.Idle)
		{
			return false;
		}
		if (_movement != null && !_movement.IsGrounded())
		{
			return false;
		}
		if (_transformation != null && _transformation.selectionWheelOpen)
		{
			return false;
		}
		if (_conversation != null && _conversation.gameplayStopped)
		{
			return false;
		}
		if (_healthAndDeath != null && _healthAndDeath.dead)
		{
			return false;
		}
		if (_deathReset != null && _deathReset.downed)
		{
			return false;
		}
		if (_dodge != null && _dodge.dodging)
		{
			return false;
		}
		if (_teleport != null && _teleport.teleporting)
		{
			return false;
		}
		if (_grapple != null && _grapple.grappling)
		{
			return false;
		}
		if (_interaction != null && _interaction.interacting)
		{
			return false;
		}
		if (_attack != null && _attack.attacking)
		{
			return false;
		}
		return true;
	}

	private void CleanMovementSources()
	{
		if (_movementSource != null)
		{
			_movementSource.Destroy();
			_movementSource = null;
		}
		if (_rotationSource != null)
		{
			_rotationSource.Destroy();
			_rotationSource = null;
		}
	}

	public override void TerminateBehaviour()
	{
		base.TerminateBehaviour();
		if (overloading)
		{
			CancelOverloading();
		}
		CleanMovementSources();
		CleanBeginButtonPrompt();
		CleanOverchargeButtonPrompt();
		if (_cameraSource != null)
		{
			// Unlike the event handlers, termination fades the camera out over 0.5 seconds.
			_cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			_cameraSource = null;
		}
	}

	/// <summary>
	/// Editor gizmo for _radius: solid cyan while overloading, 20% opaque otherwise.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		if (overloading)
		{
			Gizmos.color = Color.cyan;
			DebugExtension.DrawCircle(base.transform.position, Vector3.up, Color.cyan, _radius);
			return;
		}
		Color cyan = Color.cyan;
		cyan.a = 0.2f;
		DebugExtension.DrawCircle(base.transform.position, Vector3.up, cyan, _radius);
	}
}
