/*
 * Plays FMOD one-shot sounds for footsteps, jumps, landings and dodges, choosing event paths from
 * the sound group of the surface the actor stands on. AssignActorReferences caches many sibling
 * behaviours and subscribes to whichever movement, animation, dodge and surface events exist.
 * Surface updates swap the current group, and the handlers play that group's paths. Footsteps also
 * have to match the current movement speed and pass a long list of state checks; jumps, landings
 * and dodges play without them. On a non-lead player, the camera's FMOD listener is switched to
 * listener number 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor_Sound : ActorBehaviour
{
	[SerializeField]
	protected AnimEvents_Actor _animEvents;
	[SerializeField]
	protected List<SurfaceSoundGroup> _surfaceSoundGroups = new List<SurfaceSoundGroup>();
	
	/// <summary>
	/// The group used by every sound handler; it starts as the first list entry and changes only
	/// when a surface event finds a matching group.
	/// </summary>
	protected SurfaceSoundGroup _currentSurfaceGroup;

	protected Actor_Movement _movement = null;
	protected Actor_Dodge _dodge = null;
	protected Actor_SurfaceTypes _surfaceTypes = null;
	protected Actor_Player _player = null;
	protected Actor_Camera2 _camera = null;
	protected Actor_Scooter _scooter = null;
	protected Actor_CrystalBridge _crystalBridge = null;
	protected Actor_CrystalShield _crystalShield = null;
	protected Actor_FireShoot _fireShoot = null;
	protected Actor_PushPull _pushPull = null;
	protected Actor_Smashing _smashing = null;
	protected Actor_FreeRunning _freeRunning = null;
	protected Actor_Roar _roar = null;
	protected Actor_Sniff _sniff = null;
	protected Actor_Grapple _grapple = null;
	protected Actor_Overload _overload = null;
	protected Actor_RailGrind _railGrind = null;
	protected Actor_SuperSpeed _superSpeed = null;
	protected Actor_Attack _attack = null;
	protected Actor_Conversation _conversation = null;
	protected Actor_DeathReset _deathReset = null;
	protected Actor_HealthAndDeath _healthAndDeath = null;
	protected Actor_Interaction _interaction = null;
	protected Actor_Teleport _teleport = null;
	protected Actor_LordDecibel _lordDecibel = null;

	public AnimEvents_Actor animEvents { get { return _animEvents; } }

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		_movement = GetBehaviour<Actor_Movement>();
		_dodge = GetBehaviour<Actor_Dodge>();
		_surfaceTypes = GetBehaviour<Actor_SurfaceTypes>();
		_player = GetBehaviour<Actor_Player>();
		_camera = GetBehaviour<Actor_Camera2>();
		_scooter = GetBehaviour<Actor_Scooter>();
		_crystalBridge = GetBehaviour<Actor_CrystalBridge>();
		_crystalShield = GetBehaviour<Actor_CrystalShield>();
		_fireShoot = GetBehaviour<Actor_FireShoot>();
		_pushPull = GetBehaviour<Actor_PushPull>();
		_smashing = GetBehaviour<Actor_Smashing>();
		_freeRunning = GetBehaviour<Actor_FreeRunning>();
		_roar = GetBehaviour<Actor_Roar>();
		_sniff = GetBehaviour<Actor_Sniff>();
		_grapple = GetBehaviour<Actor_Grapple>();
		_overload = GetBehaviour<Actor_Overload>();
		_railGrind = GetBehaviour<Actor_RailGrind>();
		_superSpeed = GetBehaviour<Actor_SuperSpeed>();
		_attack = GetBehaviour<Actor_Attack>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_deathReset = GetBehaviour<Actor_DeathReset>();
		_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
		_interaction = GetBehaviour<Actor_Interaction>();
		_teleport = GetBehaviour<Actor_Teleport>();
		_lordDecibel = GetBehaviour<Actor_LordDecibel>();

		// Each subscription is made only when its source behaviour exists on the actor, so an
		// actor without movement never gets jump or landing sounds.
		if (_movement != null)
		{
			_movement.customCharacterController.jumpEvent.AddListener(JumpReceived);
			_movement.customCharacterController.smallLandEvent.AddListener(SmallLandReceived);
			_movement.customCharacterController.bigLandEvent.AddListener(BigLandReceived);
		}

		if (_animEvents != null)
		{
			_animEvents.walkStepEvent.AddListener(WalkStepReceived);
			_animEvents.runStepEvent.AddListener(RunStepReceived);
		}

		if (_dodge != null)
		{
			_dodge.dodgeEvent.AddListener(DodgeReceived);
		}

		if (_surfaceTypes != null)
		{
			_surfaceTypes.surfaceUpdatedEvent.AddListener(SurfaceUpdatedReceived);
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		// The list must hold at least one group; its first entry is the default until a matching
		// surface event arrives.
		_currentSurfaceGroup = _surfaceSoundGroups[0];


		// Only a non-lead player's listener is moved to number 1; the lead player keeps the camera
		// listener's existing number.
		if (_player != null && _camera != null && !_player.isLeadPlayer)
		{
			_camera.fmodListener.ListenerNumber = 1;
		}
	}

	/// <summary>
	/// Null or empty paths are skipped, so a group can leave unused sound slots blank.
	/// </summary>
	protected void PlayFMODEventOneShot(string eventPath)
	{
		if (!string.IsNullOrEmpty(eventPath))
		{
			FMODUnity.RuntimeManager.PlayOneShot(eventPath, actor.transform.position);
		}
	}

	protected void PlayFMODEventOneShot(string eventPath, Vector3 worldSpacePos)
	{
		if (!string.IsNullOrEmpty(eventPath))
		{
			FMODUnity.RuntimeManager.PlayOneShot(eventPath, worldSpacePos);
		}
	}

	/// <summary>
	/// One set of FMOD event paths for one surface type; the lookup uses Find, so if two groups
	/// share a type only the first is ever used.
	/// </summary>
	[System.Serializable]
	public class SurfaceSoundGroup
	{
		public SurfaceType surfaceType;
		[FMODUnity.EventRef]
		public string walkFootstepEvent;
		[FMODUnity.EventRef]
		public string runFootstepEvent;
		[FMODUnity.EventRef]
		public string jumpEvent;
		[FMODUnity.EventRef]
		public string smallLandEvent;
		[FMODUnity.EventRef]
		public string bigLandEvent;
		[FMODUnity.EventRef]
		public string dodgeEvent;
	}

	private void SurfaceUpdatedReceived(SurfaceType surfaceType)
	{
		// A surface type with no group keeps the previous group rather than falling back to the
		// default.
		SurfaceSoundGroup soundGroup = _surfaceSoundGroups.Find(x => x.surfaceType == surfaceType);

		if (soundGroup != null)
		{
			_currentSurfaceGroup = soundGroup;
		}
	}

	/// <summary>
	/// Walk step events only sound while the speed type is Walk, and run step events only while it
	/// is Run, so a step event that doesn't match the current speed stays silent.
	/// </summary>
	private void WalkStepReceived(Foot foot)
	{
		if (CanPlayWalkRunSound())
		{
			if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Walk)
			{
				PlayFMODEventOneShot(_currentSurfaceGroup.walkFootstepEvent);
			}
		}
	}

	private void RunStepReceived(Foot foot)
	{
		if (CanPlayWalkRunSound())
		{
			if (_movement.movementSpeedType == Actor_Movement.MovementSpeedType.Run)
			{
				PlayFMODEventOneShot(_currentSurfaceGroup.runFootstepEvent);
			}
		}
	}

	/// <summary>
	/// Any active ability or blocking state suppresses footsteps: being airborne, dodging, scooter,
	/// crystal bridge or shield, shooting, grabbing, smashing, free running, roaring, sniffing or
	/// digging, grappling, overloading, grinding, super speed, attacking, stopped gameplay, being
	/// downed or dead, interacting or teleporting. A behaviour that is missing never blocks.
	/// </summary>
	private bool CanPlayWalkRunSound()
	{
		if (_movement != null && !_movement.IsGrounded())
		{
			return false;
		}

		if (_dodge != null && _dodge.dodging)
		{
			return false;
		}

		if(_scooter != null && _scooter.scooterEnabled)
		{
			return false;
		}

		if (_crystalBridge != null && _crystalBridge.bridgeState != Actor_CrystalBridge.BridgeState.None)
		{
			return false;
		}

		if (_crystalShield != null && _crystalShield.activatingShield)
		{
			return false;
		}

		if (_fireShoot != null && _fireShoot.shooting)
		{
			return false;
		}

		if (_pushPull != null && _pushPull.grabbing)
		{
			return false;
		}

		if (_smashing != null && _smashing.smashing)
		{
			return false;
		}

		if (_freeRunning != null && _freeRunning.freeRunning)
		{
			return false;
		}

		if (_roar != null && _roar.roaring)
		{
			return false;
		}

		if (_sniff != null && (_sniff.sniffAnimationPlaying || _sniff.digging))
		{
			return false;
		}

		if (_grapple != null && _grapple.grappling)
		{
			return false;
		}

		if (_overload != null && _overload.overloading)
		{
			return false;
		}

		if (_railGrind != null && _railGrind.grinding)
		{
			return false;
		}

		if (_superSpeed != null && _superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None)
		{
			return false;
		}

		if (_attack != null && _attack.attacking)
		{
			return false;
		}

		if (_conversation != null && _conversation.gameplayStopped)
		{
			return false;
		}

		if (_deathReset != null && _deathReset.downed)
		{
			return false;
		}

		if (_healthAndDeath != null && _healthAndDeath.dead)
		{
			return false;
		}

		if (_interaction != null && _interaction.interacting)
		{
			return false;
		}

		if (_teleport != null && _teleport.teleporting)
		{
			return false;
		}

		// Any of the three Lord Decibel states blocks footsteps.
		if (_lordDecibel != null)
		{
			if (_lordDecibel.boogieing)
			{
				return false;
			}

			if (_lordDecibel.grabbing)
			{
				return false;
			}

			if (_lordDecibel.inTrance)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Jump, landing and dodge sounds skip the footstep checks and only depend on the current
	/// group's paths.
	/// </summary>
	private void JumpReceived()
	{
		PlayFMODEventOneShot(_currentSurfaceGroup.jumpEvent);
	}

	private void SmallLandReceived()
	{
		PlayFMODEventOneShot(_currentSurfaceGroup.smallLandEvent);
	}

	private void BigLandReceived()
	{
		PlayFMODEventOneShot(_currentSurfaceGroup.bigLandEvent);
	}

	private void DodgeReceived()
	{
		PlayFMODEventOneShot(_currentSurfaceGroup.dodgeEvent);
	}
}
