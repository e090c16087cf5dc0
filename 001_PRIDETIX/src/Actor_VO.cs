/*
 * Plays voice lines for a player actor through FMOD in response to gameplay events.
 * AssignActorReferences subscribes handlers to static game-wide events (consumables, missions,
 * stats, collectables, enemy kills) and to the actor's own attack, damage, death and water
 * behaviours. UpdateBehaviour advances cooldown timers and drives timed idle lines, aggro
 * detection and nearby ambient NPC chatter. Nearly every line goes through PlayFMODEventOneShot,
 * which applies a shared co-op turn flag, a per-event chance and CanPlaySound's conversation and
 * 3-second spacing checks; stat upgrade lines are played directly instead.
 */
using UnityEngine;

public class Actor_VO : ActorBehaviour
{
	/// <summary>
	/// Each voice line is an FMOD event path paired with a play chance; an empty path silences the
	/// line, and a chance above 0.99 or below 0.01 counts as always or never.
	/// </summary>
	[FMODUnity.EventRef, SerializeField] private string _killedAnEnemyEvent;
	[SerializeField] private float _killedAnEnemyProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _downedEvent;
	[SerializeField] private float _downedProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _combatGruntEvent;
	[SerializeField] private float _combatGruntProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _enemiesClearedEvent;
	[SerializeField] private float _enemiesClearedProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _getHitEvent;
	[SerializeField] private float _getHitProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _aggroGainedEvent;
	[SerializeField] private float _aggroGainedProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _fallResetEvent;
	[SerializeField] private float _fallResetProbability = 1f;
	[FMODUnity.EventRef, SerializeField] private string _cityIdleEvent;
	[SerializeField] private float _cityIdleProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _forestIdleEvent;
	[SerializeField] private float _forestIdleProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _mountainIdleEvent;
	[SerializeField] private float _mountainIdleProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _healthUpgradeEvent;
	[SerializeField] private float _healthUpgradeProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _powerUpgradeEvent;
	[SerializeField] private float _powerUpgradeProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _luckUpgradeEvent;
	[SerializeField] private float _luckUpgradeProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _completeMissionEvent;
	[SerializeField] private float _completeMissionProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _completeMissionCoOpEvent;
	[SerializeField] private float _completeMissionCoOpProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _failMissionEvent;
	[SerializeField] private float _failMissionProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _collectTreasureEvent;
	[SerializeField] private float _collectTreasureProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _longIdleEvent;
	[SerializeField] private float _longIdleProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _powerupHealthEvent;
	[SerializeField] private float _powerupHealthProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _powerupLuckEvent;
	[SerializeField] private float _powerupLuckProbability = 1f;

	[FMODUnity.EventRef, SerializeField] private string _powerupPowerEvent;
	[SerializeField] private float _powerupPowerProbability = 1f;

	/// <summary>
	/// Static, so it is shared by every Actor_VO: in multiplayer, the instance whose isLeadPlayer
	/// equals this flag gets to voice the next shared line.
	/// </summary>
	private static bool _multiplayerFlipper;

	private Actor_Attack _attack;
	private Actor_HealthAndDeath _healthAndDeath;
	private Actor_Transformation _transformation;
	private Actor_Player _player;
	private Actor_Conversation _conversation;
	private Actor_Water _water;
	private Actor_PlayerMovementControl _playerMovementControl;

	/// <summary>
	/// Seconds since the last grunt, kill and hit lines, counted up to a cap of 10 in
	/// UpdateBehaviour; each one gates a 0.5 s cooldown in the handlers.
	/// </summary>
	private float _timeSinceCombatGrunt;
	private float _timeSinceEnemyKilledSound;
	private float _timeSinceGetHitSound;

	/// <summary>
	/// Last frame's aggro state, so AggroGained fires only on the change from no aggroed enemies to
	/// some.
	/// </summary>
	private bool _previousAggro;

	/// <summary>
	/// Countdown to the next ambient NPC scan; it stops at -1 and stays at or below zero until an
	/// NPC actually plays.
	/// </summary>
	private float _timeUntilAmbientNPCSound;

	private float _timeUntilLongIdle;
	private float _timeUntilZoneIdle;

	/// <summary>
	/// Seconds since PlayFMODEventOneShot last played a clip, capped at 1000; it starts at 0, so
	/// CanPlaySound blocks lines for the first 3 seconds.
	/// </summary>
	private float _timeSinceLastClip;


	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_attack = GetBehaviour<Actor_Attack>();
		_healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
		_transformation = GetBehaviour<Actor_Transformation>();
		_player = GetBehaviour<Actor_Player>();
		_conversation = GetBehaviour<Actor_Conversation>();
		_water = GetBehaviour<Actor_Water>();
		_playerMovementControl = GetBehaviour<Actor_PlayerMovementControl>();


		// These static events are shared game-wide, so each instance hears every player's
		// consumables, missions and collectables; turn-taking in PlayFMODEventOneShot keeps co-op
		// from doubling those lines.
		Consumables.useConsumableEvent.AddListener(UseConsumableReceived);

		Missions.missionFailEvent.AddListener(MissionFailReceived);
		Missions.missionQuitEvent.AddListener(MissionQuitReceived);

		Missions.missionCompleteEvent.AddListener(MissionCompleteReceived);

		Stats.statReceivedEvent.AddListener(StatReceived);

		Trinkets.trinketCollectedEvent.AddListener(TrinketCollectedReceived);
		Records.recordCollectedEvent.AddListener(RecordCollectedReceived);

		TriggerObject_Collectable.collectableCollectedEvent.AddListener(CollectableCollectedEvent);

		// Attack, damage, death and water hooks are wired only when the actor has those
		// behaviours.
		if (_attack != null)
		{
			_attack.attackStartEvent.AddListener(AttackStartReceived);
		}
		Actor_Enemy.enemyKilledEvent.AddListener(EnemyKilledReceived);
		if (_healthAndDeath != null)
		{
			_healthAndDeath.damageEvent.AddListener(GetHitReceived);
			_healthAndDeath.dieEvent.AddListener(DieReceived);
		}
		if (_water != null)
		{
			_water.fallResetEvent.AddListener(WaterFallResetReceived);
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		// The int overload of Random.Range excludes its maximum, so the first NPC scan comes after
		// 5 to 14 whole seconds; the zone timer uses the float overload, 110 to 130 seconds.
		_timeUntilAmbientNPCSound = Random.Range(5, 15);
		_timeUntilZoneIdle = Random.Range(110f, 130f);
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		// MoveTowards counts up by frame time but never past 10, which stays well above the 0.5 s
		// cooldowns.
		_timeSinceCombatGrunt = Mathf.MoveTowards(_timeSinceCombatGrunt, 10, Time.deltaTime);
		_timeSinceEnemyKilledSound = Mathf.MoveTowards(_timeSinceEnemyKilledSound, 10, Time.deltaTime);
		_timeSinceGetHitSound = Mathf.MoveTowards(_timeSinceGetHitSound, 10, Time.deltaTime);

		_timeUntilAmbientNPCSound = Mathf.MoveTowards(_timeUntilAmbientNPCSound, -1, Time.deltaTime);

		// Enemies aggroed on this actor are listed under it in a shared dictionary; without an
		// entry the aggro state is left as it was.
		if (Actor_Enemy.aggroedEnemies.ContainsKey(actor))
		{
			bool currentAggro = Actor_Enemy.aggroedEnemies[actor].Count > 0;
			if (currentAggro && !_previousAggro)
			{
				AggroGained();
			}
			_previousAggro = currentAggro;
		}

		if (_timeUntilAmbientNPCSound <= 0)
		{
			// Scans actors within 10 units on the Actor layer and lets the first AmbientNPC that
			// can play speak, passing this player's current alien form and lead status; if none
			// can play, the scan repeats every frame.
			Collider[] colliders = Physics.OverlapSphere(actor.transform.position, 10, 1 << LayerMask.NameToLayer("Actor"));
			foreach (var collider in colliders)
			{
				var ambientNPC = collider.GetComponent<AmbientNPC>();
				if (ambientNPC != null && ambientNPC.canPlay)
				{
					ambientNPC.PlayIdleSound(_transformation.currentTransformation.alienData, _player.isLeadPlayer);
					// Int overload: the next scan waits 8 to 29 whole seconds.
					_timeUntilAmbientNPCSound = Random.Range(8, 30);
					break;
				}
			}
		}

		if (_playerMovementControl != null)
		{
			// After 30 seconds without moving, a long idle line is attempted every 20.1 to 30.1
			// seconds; movement keeps rearming that delay, so once the player has moved the first
			// line comes roughly 50 to 60 seconds after stopping.
			if (_playerMovementControl.timeSinceMove > 30)
			{
				_timeUntilLongIdle -= Time.deltaTime;
				if (_timeUntilLongIdle <= 0)
				{
					_timeUntilLongIdle = Random.Range(20.1f, 30.1f);
					PlayFMODEventOneShot(_longIdleEvent, _longIdleProbability, true);
				}
			}
			else
			{
				_timeUntilLongIdle = Random.Range(20.1f, 30.1f);
			}
		}

		// Runs regardless of movement: every 110 to 130 seconds one line for the current zone is
		// attempted, and zones other than City, Forest and Mountain use up the timer silently.
		_timeUntilZoneIdle -= Time.deltaTime;
		if (_timeUntilZoneIdle <= 0)
		{
			_timeUntilZoneIdle = Random.Range(110f, 130f);
			if (TriggerObject_NamedLocation.currentZone == MissionData.MissionZone.City)
			{
				PlayFMODEventOneShot(_cityIdleEvent, _cityIdleProbability, true);
			}
			else if (TriggerObject_NamedLocation.currentZone == MissionData.MissionZone.Forest)
			{
				PlayFMODEventOneShot(_forestIdleEvent, _forestIdleProbability, true);
			}
			else if (TriggerObject_NamedLocation.currentZone == MissionData.MissionZone.Mountain)
			{
				PlayFMODEventOneShot(_mountainIdleEvent, _mountainIdleProbability, true);
			}
		}

		_timeSinceLastClip = Mathf.MoveTowards(_timeSinceLastClip, 1000, Time.deltaTime);
	}


	/// <summary>
	/// With useMultiplayerFlipper in multiplayer, only the instance whose isLeadPlayer matches the
	/// static flag continues, and it rerolls the flag before the chance and CanPlaySound checks, so
	/// the flag changes even if nothing plays. Example: with the flag false, the lead player's call
	/// returns and the other player's proceeds. A successful play zeroes _timeSinceLastClip.
	/// </summary>
	protected void PlayFMODEventOneShot(string eventPath, float probability, bool useMultiplayerFlipper = false)
	{
		if (Multiplayer.multiplayer && useMultiplayerFlipper)
		{
			if (_multiplayerFlipper != _player.isLeadPlayer)
			{
				return;
			}
			else
			{
				_multiplayerFlipper = PRIDETIX.Common.Utility.ExtraMath.RandomBool();
			}
		}

		if (!string.IsNullOrEmpty(eventPath) && ProbabilityCheck(probability) && CanPlaySound())
		{
			_timeSinceLastClip = 0;
			FMODUnity.RuntimeManager.PlayOneShot(eventPath, actor.transform.position);
		}
	}

	/// <summary>
	/// The ends skip the random draw: 1 always plays and 0 never does; 0.3 plays when Random.value
	/// falls below 0.3, about three times in ten.
	/// </summary>
	protected bool ProbabilityCheck(float probability)
	{
		if (probability > 0.99f)
		{
			return true;
		}
		else if (probability < 0.01f)
		{
			return false;
		}
		return Random.value < probability;
	}

	/// <summary>
	/// Any player in a conversation, this actor included, silences all lines, and lines stay at
	/// least 3 seconds apart. Virtual so subclasses can add conditions.
	/// </summary>
	protected virtual bool CanPlaySound()
	{
		foreach (var player in Actor_Player.players)
		{
			if(player != null)
			{
				Actor_Conversation conversation = player.GetBehaviour<Actor_Conversation>();
				if (conversation != null && conversation.conversing)
				{
					return false;
				}
			}
		}
		if (_conversation.conversing)
		{
			return false;
		}
		if (_timeSinceLastClip < 3f)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Grunts come from the attack's actions, not from Attack itself: each AttackAction_CombatGrunt
	/// in the starting attack gets GruntReceived added to its gruntEvent.
	/// </summary>
	private void AttackStartReceived(Attack attack)
	{
		foreach (var attackAction in attack.attackActions)
		{
			if (attackAction is AttackAction_CombatGrunt)
			{
				((AttackAction_CombatGrunt)attackAction).gruntEvent.AddListener(GruntReceived);
			}
		}
	}

	private void GruntReceived()
	{
		// A grunt is dropped within 0.5 s of another grunt, a kill line or a hit line; only the
		// grunt timer is reset, and that happens before the chance roll.
		if (_timeSinceCombatGrunt > 0.5f && _timeSinceEnemyKilledSound > 0.5f && _timeSinceGetHitSound > 0.5f)
		{
			_timeSinceCombatGrunt = 0;
			PlayFMODEventOneShot(_combatGruntEvent, _combatGruntProbability);
		}
	}

	private void EnemyKilledReceived(DamageInfo damageInfo)
	{
		// Only kills credited to this actor count; the 0.5 s cooldown is checked now but reset
		// only if the delayed kill line is chosen.
		if(damageInfo.source == actor && _timeSinceEnemyKilledSound > 0.5f)
		{
			StartCoroutine(EnemyKilledRoutine());
		}
	}

	private System.Collections.IEnumerator EnemyKilledRoutine()
	{
		yield return new WaitForSeconds(0.3f); //delay to ensure the enemy has been removed from the aggroed enemies collection
		if (Actor_Enemy.aggroedEnemies.ContainsKey(actor))
		{
			// Remaining aggroed enemies mean a kill line; none left means the all-cleared line,
			// which does not restart the kill cooldown.
			if (Actor_Enemy.aggroedEnemies[actor].Count > 0)
			{
				_timeSinceEnemyKilledSound = 0;
				PlayFMODEventOneShot(_killedAnEnemyEvent, _killedAnEnemyProbability, true);
			}
			else
			{
				PlayFMODEventOneShot(_enemiesClearedEvent, _enemiesClearedProbability, true);
			}
		}
	}

	private void GetHitReceived(DamageInfo damageInfo)
	{
		if(_timeSinceGetHitSound > 0.5f)
		{
			_timeSinceGetHitSound = 0;
			PlayFMODEventOneShot(_getHitEvent, _getHitProbability);
		}
	}

	private void DieReceived(DamageInfo damageInfo)
	{
		StartCoroutine(DieRoutine());
	}

	private System.Collections.IEnumerator DieRoutine()
	{ //Delay allows the play to hear the player die
		yield return new WaitForSeconds(0.5f);
		PlayFMODEventOneShot(_downedEvent, _downedProbability);
	}

	private void AggroGained()
	{
		PlayFMODEventOneShot(_aggroGainedEvent, _aggroGainedProbability, true);
	}

	private void WaterFallResetReceived()
	{
		PlayFMODEventOneShot(_fallResetEvent, _fallResetProbability);
	}

	private void UseConsumableReceived(ItemData itemData)
	{
		// Standard and XL consumables of the same kind share one line; items matching none of the
		// six global references play nothing.
		if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.powerConsumableItem)
		{
			PlayFMODEventOneShot(_powerupPowerEvent, _powerupPowerProbability, true);
		}
		else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.healthConsumableItem)
		{
			PlayFMODEventOneShot(_powerupHealthEvent, _powerupHealthProbability, true);
		}
		else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.luckConsumableItem)
		{
			PlayFMODEventOneShot(_powerupLuckEvent, _powerupLuckProbability, true);
		}
		else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlPowerConsumableItem)
		{
			PlayFMODEventOneShot(_powerupPowerEvent, _powerupPowerProbability, true);
		}
		else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlHealthConsumableItem)
		{
			PlayFMODEventOneShot(_powerupHealthEvent, _powerupHealthProbability, true);
		}
		else if (itemData == PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.xlLuckConsumableItem)
		{
			PlayFMODEventOneShot(_powerupLuckEvent, _powerupLuckProbability, true);
		}
	}

	private void MissionFailReceived(MissionData mission)
	{
		PlayFMODEventOneShot(_failMissionEvent, _failMissionProbability, true);
	}

	/// <summary>
	/// Quitting a mission uses the same line as failing it.
	/// </summary>
	private void MissionQuitReceived(MissionData mission)
	{
		PlayFMODEventOneShot(_failMissionEvent, _failMissionProbability, true);
	}

	private void MissionCompleteReceived(MissionData mission)
	{
		// The co-op completion line uses turn-taking, while the solo line does not.
		if (Multiplayer.multiplayer)
		{
			PlayFMODEventOneShot(_completeMissionCoOpEvent, _completeMissionCoOpProbability, true);
		}
		else
		{
			PlayFMODEventOneShot(_completeMissionEvent, _completeMissionProbability);
		}
	}

	/// <summary>
	/// Upgrade lines bypass PlayFMODEventOneShot: no chance, conversation, spacing or turn checks,
	/// and _timeSinceLastClip is not reset. An unrecognised stat type plays nothing.
	/// </summary>
	private void StatReceived(Stats.StatType statType)
	{
		if (statType == Stats.StatType.Health)
		{
			FMODUnity.RuntimeManager.PlayOneShot(_healthUpgradeEvent, actor.transform.position);
		}
		else if (statType == Stats.StatType.Luck)
		{
			FMODUnity.RuntimeManager.PlayOneShot(_luckUpgradeEvent, actor.transform.position);
		}
		else if (statType == Stats.StatType.Power)
		{
			FMODUnity.RuntimeManager.PlayOneShot(_powerUpgradeEvent, actor.transform.position);
		}
	}

	/// <summary>
	/// Trinkets, records and other collectables all share the treasure line.
	/// </summary>
	private void TrinketCollectedReceived(TrinketData trinketData)
	{
		PlayFMODEventOneShot(_collectTreasureEvent, _collectTreasureProbability, true);
	}
	private void RecordCollectedReceived(RecordData recordData)
	{
		PlayFMODEventOneShot(_collectTreasureEvent, _collectTreasureProbability, true);
	}

	private void CollectableCollectedEvent()
	{
		PlayFMODEventOneShot(_collectTreasureEvent, _collectTreasureProbability, true);
	}
}
