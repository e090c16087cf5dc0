/*
 * Queues delayed phone calls for the lead player and plays them one at a time as conversations.
 * Calls come in through AddPhoneCallToQueue or the global cell phone call event. Each frame,
 * UpdateBehaviour counts down only the head of the queue, and only while CanCountDown allows it.
 * When the delay runs out, the HUD shows the phone ringing. While CanAnswer holds, pressing
 * interact answers the call and spawns its conversation prefab. The entry stays at the head until
 * that conversation's end event removes it, so the next call's delay cannot start before then.
 */
using System.Collections.Generic;
using PRIDETIX.Common;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// It's the cell phone!
/// </summary>
public class Actor_CellPhone : ActorBehaviour
{
	/// <summary>
	/// Stays true while the call being played is still in its conversation, because an entry is
	/// removed only when its conversation ends.
	/// </summary>
	public bool	phoneQueued			{ get { return _phoneCallQueue.Count > 0; } }
	/// <summary>
	/// Recomputed every frame. It is true only while the head call has buzzed, has not been
	/// answered, and CanAnswer allows answering.
	/// </summary>
	public bool cellPhoneRinging	{ get; private set; }
	public bool inPhoneCall			{ get; private set; }

	// External dependencies, assigned in AssignActorReferences.
	private Actor_Input					_input;
	private Actor_Movement				_movement;
	private Actor_Conversation			_conversation;
	private Actor_Transformation		_transformation;
	private Actor_Interaction			_interaction;
	private Actor_ButtonPrompt			_buttonPrompt;
	private Actor_HealthAndDeath		_healthAndDeath;
	private Actor_DeathReset			_deathReset;
	private Actor_Dodge					_dodge;
	private Actor_Teleport				_teleport;
	private Actor_CrystalBridge			_crystalBridge;
	private Actor_CrystalShield			_crystalShield;
	private Actor_FireShoot				_fireShoot;
	private Actor_FlameBoost			_flameBoost;
	private Actor_HeavyPickUp			_heavyPickUp;
	private Actor_PushPull				_pushPull;
	private Actor_Smashing				_smashing;
	private Actor_FreeRunning			_freeRunning;
	private Actor_Roar					_roar;
	private Actor_Sniff					_sniff;
	private Actor_Grapple				_grapple;
	private Actor_Overload				_overload;
	private Actor_RailGrind				_railGrind;
	private Actor_SuperSpeed			_superSpeed;
	private Actor_Scooter				_scooter;

	private Actor_Player				_player;

	/// <summary>
	/// One pending call. The buzzed and answered flags make each of those steps happen once per
	/// entry, even though the entry stays at the head for many frames.
	/// </summary>
	public class PhoneCallQueueElement
	{
		public GameObject	callPrefab;
		public float		totalDelay;
		public float		delayLeft;
		public bool			buzzed;
		public bool			answered;
	}

	private List<PhoneCallQueueElement> _phoneCallQueue = new List<PhoneCallQueueElement>();

	public void AddPhoneCallToQueue(GameObject prefab, float delay, string customValueID)
	{
		// Non-lead players should never add events to the queue.
		if (_player != null && !_player.isLeadPlayer)
			return;

		// The custom value is set to 1 when the call is queued, not when it is answered or
		// finishes.
		if (!string.IsNullOrEmpty(customValueID))
			CustomValues.SetCustomValue(customValueID, 1);

		_phoneCallQueue.Add(new PhoneCallQueueElement
		{
			callPrefab = prefab,
			totalDelay = delay,
			delayLeft = delay,
			buzzed = false,
			answered = false
		});
	}

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_input				= this.GetBehaviour<Actor_Input>();
		_movement			= this.GetBehaviour<Actor_Movement>();
		_conversation		= this.GetBehaviour<Actor_Conversation>();
		_transformation 	= this.GetBehaviour<Actor_Transformation>();
		_interaction		= this.GetBehaviour<Actor_Interaction>();
		_buttonPrompt		= this.GetBehaviour<Actor_ButtonPrompt>();
		_healthAndDeath		= this.GetBehaviour<Actor_HealthAndDeath>();
		_deathReset			= this.GetBehaviour<Actor_DeathReset>();
		_dodge				= this.GetBehaviour<Actor_Dodge>();
		_teleport			= this.GetBehaviour<Actor_Teleport>();
		_crystalBridge 		= this.GetBehaviour<Actor_CrystalBridge>();
		_crystalShield		= this.GetBehaviour<Actor_CrystalShield>();
		_fireShoot			= this.GetBehaviour<Actor_FireShoot>();
		_flameBoost			= this.GetBehaviour<Actor_FlameBoost>();
		_heavyPickUp		= this.GetBehaviour<Actor_HeavyPickUp>();
		_pushPull			= this.GetBehaviour<Actor_PushPull>();
		_smashing			= this.GetBehaviour<Actor_Smashing>();
		_freeRunning		= this.GetBehaviour<Actor_FreeRunning>();
		_roar				= this.GetBehaviour<Actor_Roar>();
		_sniff				= this.GetBehaviour<Actor_Sniff>();
		_grapple			= this.GetBehaviour<Actor_Grapple>();
		_overload			= this.GetBehaviour<Actor_Overload>();
		_railGrind			= this.GetBehaviour<Actor_RailGrind>();
		_superSpeed			= this.GetBehaviour<Actor_SuperSpeed>();
		_scooter			= this.GetBehaviour<Actor_Scooter>();

		_player				= this.GetBehaviour<Actor_Player>();
	}
	
	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		GlobalReferences.instance.cellPhoneCallEvent.AddListener(CellPhoneCallEventReceived);
	}

	/// <summary>
	/// The ringing flag is cleared at the start of every frame and set again further down only if
	/// the call can still be answered this frame. inPhoneCall is cleared as soon as no conversation
	/// is running.
	/// </summary>
	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		cellPhoneRinging = false;

		if(_conversation != null && !_conversation.conversing)
		{
			inPhoneCall = false;
		}

		// Non-lead players don't need to update anything.
		if (_player != null && !_player.isLeadPlayer)
			return;

		// Only element 0 is processed, so later calls wait without counting down until the head is
		// removed.
		if (_phoneCallQueue.Count > 0)
		{
			if (CanCountDown())
			{
				PhoneCallQueueElement phoneCallQueueElement = _phoneCallQueue[0];

				// The delay can go as low as -1 and no further. For example, with a delay of 2 it
				// reaches 0 after two seconds of allowed frames, and the call buzzes that frame.
				phoneCallQueueElement.delayLeft = Mathf.MoveTowards(phoneCallQueueElement.delayLeft, -1, Time.deltaTime);

				if (phoneCallQueueElement.delayLeft <= 0f)
				{
					if (!phoneCallQueueElement.buzzed)
					{
						phoneCallQueueElement.buzzed = true;
						BuzzPhoneCall(phoneCallQueueElement);
					}
				}

				if (CanAnswer() && phoneCallQueueElement.buzzed && !phoneCallQueueElement.answered)
				{
					cellPhoneRinging = true;

					if (_input != null)
					{
						if (_input.inputSystem_Character.interact.onDown)
						{
							phoneCallQueueElement.answered = true;
							AnswerPhoneCall(phoneCallQueueElement);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Pauses the delay only for global stoppages and the selection wheel. An ordinary conversation
	/// that does not stop gameplay still lets the delay run.
	/// </summary>
	private bool CanCountDown()
	{
		if (_conversation != null && _conversation.gameplayStopped)
			return false;

		if (Cutscenes.inCutscene)
			return false;

		if (PauseReceiver.paused)
			return false;

		if (_transformation != null && _transformation.selectionWheelOpen)
			return false;

		Missions.InMission();

		if (GameMenu.open)
			return false;

		return true;
	}

	/// <summary>
	/// Stricter than CanCountDown. It also blocks answering during any conversation, in the air,
	/// and while a movement or ability state is active, so a ringing call waits until the player is
	/// free.
	/// </summary>
	private bool CanAnswer()
	{
		if (_conversation != null && _conversation.conversing)
			return false;

		if (Cutscenes.inCutscene)
			return false;

		if (PauseReceiver.paused)
			return false;

		if(GameMenu.open)
			return false;

		if (_transformation != null && _transformation.selectionWheelOpen)
			return false;

		if (_movement != null && !_movement.IsGrounded())
			return false;

		if (_interaction != null && _interaction.interacting)
			return false;

		if(_healthAndDeath != null)
		{
			if(_healthAndDeath.dead)
				return false;

			if(_healthAndDeath.staggering)
				return false;
		}

		if (_grapple != null && _grapple.grappling)
			return false;

		if (_conversation != null && _conversation.gameplayStopped)
			return false;

		if (_movement != null && !_movement.IsGrounded())
			return false;

		if (_deathReset != null && _deathReset.downed)
			return false;

		if (_dodge != null && _dodge.dodging)
			return false;

		if (_teleport != null && _teleport.teleporting)
			return false;

		if (_crystalBridge != null && (_crystalBridge.bridgeState != Actor_CrystalBridge.BridgeState.None))
			return false;

		if (_crystalShield != null && _crystalShield.activatingShield)
			return false;

		// Blocks answering until half a second has passed since the last shot.
		if (_fireShoot != null && _fireShoot.timeSinceShooting < 0.5f)
			return false;

		if (_flameBoost != null && _flameBoost.boosting)
			return false;

		// No answering calls while using a heavy pick-up, unless the monster mash is active.
		if (_heavyPickUp != null && _heavyPickUp.doingAnything && !PhibiansMonsterMash.monsterMashActive)
			return false;

		if (_pushPull != null && _pushPull.grabbing)
			return false;

		if (_smashing != null && _smashing.smashing)
			return false;

		if (_freeRunning != null && _freeRunning.freeRunning)
			return false;

		if (_roar != null && _roar.roaring)
			return false;

		if(_sniff != null)
		{
			if(_sniff.sniffAnimationPlaying || _sniff.digging)
				return false;
		}

		if (_overload != null && _overload.overloading)
			return false;

		if (_railGrind != null && _railGrind.grinding)
			return false;

		if (_superSpeed != null && _superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None)
			return false;

		return true;
	}

	/// <summary>
	/// Unlike AddPhoneCallToQueue, this ignores the event when there is no Actor_Player, so it only
	/// queues calls for an actor known to be the lead player.
	/// </summary>
	private void CellPhoneCallEventReceived(GameEventInfo gameEventInfo)
	{
		// Non-lead player shouldn't ever add a cell phone call event.
		if (_player != null && _player.isLeadPlayer)
			AddPhoneCallToQueue(	(GameObject)gameEventInfo.GetObject("ConversationPrefab"),
									gameEventInfo.GetFloat("Delay"),
									gameEventInfo.GetString("CustomValueID"));
	}

	/// <summary>
	/// Only actors with an Actor_Input get the ringing shown on their HUD.
	/// </summary>
	private void BuzzPhoneCall(PhoneCallQueueElement phoneCallQueueElement)
	{
		if(_input != null)
		{
			HUD playerHUD = HUD.playerHUDs[actor];
			if(playerHUD != null)
			{
				HUD_CellPhone hud_cellPhone = playerHUD.GetElement<HUD_CellPhone>();
				if (hud_cellPhone != null)
				{
					hud_cellPhone.ShowRinging();
				}
			}
		}
	}

	private void AnswerPhoneCall(PhoneCallQueueElement phoneCallQueueElement)
	{
		inPhoneCall = true;

		if(_input != null)
		{
			HUD playerHUD = HUD.playerHUDs[actor];
			if (playerHUD != null)
			{
				HUD_CellPhone hud_cellPhone = playerHUD.GetElement<HUD_CellPhone>();
				if(hud_cellPhone != null)
				{
					hud_cellPhone.HideRinging();
				}
			}
		}

		// The scooter is turned off before the conversation starts.
		if(_scooter != null && _scooter.scooterEnabled)
		{
			_scooter.DisableScooter();
		}

		// The instance is first created as a child of this actor. It is then detached and reset to
		// the world origin with unit scale, so where the actor stands does not affect it.
		GameObject phoneInstance = (GameObject)Instantiate(phoneCallQueueElement.callPrefab, transform);

		phoneInstance.transform.parent = null;
		phoneInstance.transform.position = Vector3.zero;
		phoneInstance.transform.rotation = Quaternion.identity;
		phoneInstance.transform.localScale = Vector3.one;

		// The conversation is always started with the first entry in Actor_Player.players,
		// whichever actor answered.
		phoneInstance.GetComponent<Conversation>().StartConversation(Actor_Player.players[0]);

		phoneInstance.GetComponent<Conversation>().conversationEndedEvent.AddListener(ConversationEndReceived);
	}

	/// <summary>
	/// Removing the head here lets the next queued call begin its countdown on the following frame.
	/// </summary>
	private void ConversationEndReceived(Conversation conversation)
	{
		if(_phoneCallQueue.Count > 0)
			_phoneCallQueue.RemoveAt(0);
	}
	
}
