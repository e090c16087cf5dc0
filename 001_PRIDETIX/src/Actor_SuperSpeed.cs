/*
 * Runs a hold-to-charge ability. While the ability button is held and no other state blocks it, a
 * charge level climbs each frame. Once the charge passes 1, the actor enters Tier1, gets a
 * rim-colour tint, and fires chargeReadyEvent. While charged, a forward box cast each frame checks
 * what lies ahead: another actor's hitbox is damaged, while any other blocking surface ends the
 * ability through FailSuperSpeed. Releasing the button, taking damage or entering water clears the
 * charge. StopSuperSpeed is the shared teardown: it destroys whichever movement, rotation and rim
 * overrides this component currently owns.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using PRIDETIX.Common.Utility;

public class Actor_SuperSpeed : ActorBehaviour {
	public SecureEvent failSuperSpeedEvent { get; private set; } = new SecureEvent();
	public SecureEvent beginChargeEvent { get; private set; } = new SecureEvent();
	public SecureEvent chargeReadyEvent { get; private set; } = new SecureEvent();
	public SecureEvent beginSpeedBoostEvent { get; private set; } = new SecureEvent();
	
	[SerializeField] private float _speedTier1;
	[SerializeField] private float _speedTier2;
	[SerializeField] private float _timeUntilTier2;
	
	[SerializeField] private Color _superSpeedRimColor;
	[SerializeField] private float _superSpeedRimStrength;
	
	private Actor_Input _input;
	private Actor_Movement _movement;
	private Actor_HealthAndDeath _healthAndDeath;
	private Actor_RailGrind _railGrind;
	private Actor_RimColor _rimColor;
	private Actor_Conversation _conversation;
	private Actor_DeathReset _deathReset;
	private Actor_Dodge _dodge;
	private Actor_Teleport _teleport;
	private Actor_Interaction _interaction;
	private Actor_Attack _attack;
	private Actor_Water _water;
	
	private float _chargeLevel;
	private float _trailLength;
	private float _superSpeedRatio;
	private float _currentSuperSpeedAmount;
	
	private MovementSource _movementSource;
	private RotationSource _rotationSource;
	
	private IEnumerator _failRoutine;
	private bool _releasedAfterFail;
	private RimColorChange _rimColorChange;
	
	public SuperSpeedState superSpeedState { get; private set; }
	
	public bool beingSpeedBoosted { get; private set; }
	
	public bool failing {
		get { return _failRoutine != null; }
	}
	
	public enum SuperSpeedState {
		None,
		Tier1,
		Tier2
	}
	
	public override void AssignActorReferences(Actor newActor) {
		base.AssignActorReferences(newActor);
		_input = GetBehaviour<Actor_Input>();
		_movement = GetBehaviour<Actor_Movement>();
		_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
		_railGrind = GetBehaviour<Actor_RailGrind>();
		_rimColor = GetBehaviour<Actor_RimColor>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_deathReset = GetBehaviour<Actor_DeathReset>();
		_dodge = GetBehaviour<Actor_Dodge>();
		_teleport = GetBehaviour<Actor_Teleport>();
		_interaction = GetBehaviour<Actor_Interaction>();
		_attack = GetBehaviour<Actor_Attack>();
		_water = GetBehaviour<Actor_Water>();
		
		if (_healthAndDeath != null) {
			_healthAndDeath.damageEvent.AddListener(DamageReceived);
		}
	}
	
	public override void UpdateBehaviour() {
		base.UpdateBehaviour();
		
		// down is true while the button is held and onDown only on the first pressed frame, so the
		// charge builds over the hold but beginChargeEvent fires once per press.
		if (_input != null && _input.inputSystem_Character.alienAbility1.down && CanSuperSpeed()) {
			bool canStart = false;
			// Charging is allowed when nothing is ahead or the blocker is another actor's hitbox;
			// against a wall the charge neither grows nor resets.
			Collider frontBlockColl = FrontBlockedByCollider();
			if (frontBlockColl != null) {
				if (frontBlockColl.GetComponent<HitboxCollider>() != null) {
					canStart = true;
				}
			} else {
				canStart = true;
			}
			
			if (canStart) {
				// The charge rises at 2 per second up to a cap of 2, so from 0 it passes the
				// threshold of 1 after just over half a second of holding.
				_chargeLevel = Mathf.MoveTowards(_chargeLevel, 2.0f, Time.deltaTime * 2.0f);
				if (_input.inputSystem_Character.alienAbility1.onDown) {
					beginChargeEvent.Invoke();
				}
			}
		} else {
			// Reached when the button is released or CanSuperSpeed refuses, so any tint is removed
			// and the charge restarts from zero.
			if (_rimColorChange != null) {
				_rimColorChange.Destroy();
				_rimColorChange = null;
			}
			
			_chargeLevel = 0.0f;
		}
		
		if (_chargeLevel > 1.0f) {
			// Entry work runs only on the frame the state leaves None, so the tint and
			// chargeReadyEvent happen once per charge.
			if (superSpeedState == SuperSpeedState.None) {
				if (_rimColor != null) {
					// Any earlier tint is destroyed first so this component never has two rim
					// changes registered at once.
					if (_rimColorChange != null) {
						_rimColorChange.Destroy();
						_rimColorChange = null;
					}
					_rimColorChange = new RimColorChange("Super Speed", RimColorChangePriorityLevel.SuperSpeed, _superSpeedRimColor, _superSpeedRimStrength);
					_rimColor.AddRimColorChange(_rimColorChange);
				}
				
				chargeReadyEvent.Invoke();
				superSpeedState = SuperSpeedState.Tier1;
			}
			// Collision is checked every frame while charged, not only on entry.
			CheckSmackInto();
		} else {
			// A charge of 1 or below always means no super speed, so zeroing _chargeLevel
			// elsewhere ends the state on the next update.
			superSpeedState = SuperSpeedState.None;
		}
		
		if (superSpeedState != SuperSpeedState.None) {
			if (_water.inWater) {
				StopSuperSpeed();
			}
		}
		
		if (failing == false) {
			if (_input != null) {
				if (_input.inputSystem_Character.alienAbility1.up) {
					_releasedAfterFail = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Only sets the flag and raises the event; no movement is changed here.
	/// </summary>
	public void BeginSpeedBoost() {
		beginSpeedBoostEvent.Invoke();
		beingSpeedBoosted = true;
	}
	
	public void EndSpeedBoost() {
		beingSpeedBoosted = false;
	}
	
	/// <summary>
	/// Nothing is hit while grinding a rail. Otherwise the nearest facing blocker decides the
	/// outcome: a hitbox takes 3 damage with a push of 20 along the actor's forward direction,
	/// while anything else is told it was collided with if it has a SuperSpeedCollidable, and super
	/// speed fails. The damage team is read from _healthAndDeath, so that behaviour must be
	/// present.
	/// </summary>
	private void CheckSmackInto() {
		if (_railGrind != null) {
			if (_railGrind.grinding) return;
		}
		
		Collider frontBlockedColl = FrontBlockedByCollider();
		if (frontBlockedColl != null) {
			HitboxCollider hitbox = frontBlockedColl.GetComponent<HitboxCollider>();
			if (hitbox != null) {
				DamageInfo newDamageInfo = new DamageInfo();
				newDamageInfo.amount = 3.0f;
				newDamageInfo.damageTeam = _healthAndDeath.damageTeam;
				newDamageInfo.force = actor.transform.forward * 20.0f;
				newDamageInfo.source = actor;
				
				hitbox.Hit(newDamageInfo);
			} else {
				SuperSpeedCollidable superCollidable = frontBlockedColl.GetComponent<SuperSpeedCollidable>();
				if (superCollidable != null) {
					superCollidable.Collide();
				}
				
				FailSuperSpeed();
			}
		}
	}
	
	/// <summary>
	/// Casts a box 0.5 wide, 0.5 tall and 0.1 deep from 1 unit above the actor, 1 unit forward,
	/// against the Ground and Hitbox layers, and returns the nearest collider that counts as
	/// head-on, or null.
	/// </summary>
	private Collider FrontBlockedByCollider() {
		Vector3 boxExtents = Vector3.one * 0.25f;
		boxExtents.z = 0.05f;
		
		int layerMask = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Hitbox"));
		
		List<RaycastHit> hits = new List<RaycastHit>(Physics.BoxCastAll(actor.transform.position + Vector3.up, boxExtents, actor.transform.forward, actor.transform.rotation, 1.0f, layerMask));
		// BoxCastAll gives hits in no set order, so they are sorted nearest first to return the
		// closest blocker.
		hits.Sort((RaycastHit x, RaycastHit y) => x.distance.CompareTo(y.distance));
		
		foreach (RaycastHit hit in hits) {
			bool valid = false;
			
			HitboxCollider hitbox = hit.collider.GetComponent<HitboxCollider>();
			// The actor's own hitboxes are skipped so it never blocks itself.
			if (hitbox == null) {
				valid = true;
			} else if (hitbox.root.parentActor != actor) {
				valid = true;
			}
			
			if (valid) {
				// Only surfaces faced within 30 degrees count. A wall struck square-on gives 0
				// degrees and blocks; a wall angled 45 degrees to the path is ignored, so glancing
				// contact does not stop the actor.
				if (Vector3.Angle(-hit.normal, actor.transform.forward) < 30.0f) {
					return hit.collider;
				}
			}
		}
		
		return null;
	}
	
	public override void TerminateBehaviour() {
		base.TerminateBehaviour();
		// Releases any overrides still registered when the behaviour ends.
		StopSuperSpeed();
	}
	
	public void StartSuperSpeed() {
		if (_movement != null) {
			_movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.SuperSpeed, MovementSource.MotionType.Override, "Super Speed");
			_movement.movementGroup.AddMovementSource(_movementSource);
		}
	}
	
	/// <summary>
	/// Each override is destroyed and its reference nulled, so repeated calls do nothing extra.
	/// Zeroing the charge drops the state to None on the next update.
	/// </summary>
	public void StopSuperSpeed() {
		if (_movementSource != null) {
			_movementSource.Destroy();
			_movementSource = null;
		}
		if (_rotationSource != null) {
			_rotationSource.Destroy();
			_rotationSource = null;
		}
		if (_rimColorChange != null) {
			_rimColorChange.Destroy();
			_rimColorChange = null;
		}
		
		_chargeLevel = 0.0f;
	}
	
	/// <summary>
	/// The state is cleared before the event fires, so listeners see super speed already stopped.
	/// </summary>
	public void FailSuperSpeed() {
		StopSuperSpeed();
		failSuperSpeedEvent.Invoke();
	}
	
	/// <summary>
	/// Coroutine that pins movement to zero and holds yaw at its current value for 0.5 seconds,
	/// then releases both and clears the failing flag and release marker.
	/// </summary>
	private IEnumerator FailSuperSpeedRoutine() {
		StopSuperSpeed();
		failSuperSpeedEvent.Invoke();
		
		_movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.SuperSpeed, MovementSource.MotionType.Override, "Fail Super Speed");
		_rotationSource = new RotationSource(_movement.yawRotationGroup.GetFinalRotation(), RotationPriorityLevel.SuperSpeed, "Fail Super Speed", 10.0f);
		_movement.movementGroup.AddMovementSource(_movementSource);
		_movement.yawRotationGroup.AddRotationSource(_rotationSource);
		yield return new WaitForSeconds(0.5f);
		StopSuperSpeed();
		
		_failRoutine = null;
		_releasedAfterFail = false;
	}
	
	private bool CanFailSuperSpeed() {
		if (failing) return false;
		
		return true;
	}
	
	/// <summary>
	/// Each optional behaviour is consulted only if present; any active blocking state refuses the
	/// ability.
	/// </summary>
	private bool CanSuperSpeed() {
		if (failing) return false;
		if (_conversation != null) {
			if (_conversation.gameplayStopped) return false;
		}
		if (_healthAndDeath != null) {
			if (_healthAndDeath.dead) return false;
		}
		if (_deathReset != null) {
			if (_deathReset.downed) return false;
		}
		if (_dodge != null) {
			if (_dodge.dodging) return false;
		}
		if (_teleport != null) {
			if (_teleport.teleporting) return false;
		}
		if (_interaction != null) {
			if (_interaction.interacting) return false;
		}
		if (_attack != null) {
			if (_attack.attacking) return false;
		}
		if (_water != null) {
			if (_water.inWater) return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Any damage taken while charged ends super speed, whatever its amount.
	/// </summary>
	private void DamageReceived(DamageInfo damageInfo) {
		if (superSpeedState != SuperSpeedState.None) {
			FailSuperSpeed();
		}
	}
}
