/*
 * Tracks the water zones an actor stands in and returns the actor to recent safe ground after a
 * fall. UpdateBehaviour drops destroyed zones, samples safe positions into a three-slot ring
 * buffer, and positions the ripple particles and sets their rate while in water. Footstep events
 * from the actor's AnimEvents_Actor add splash sounds. ResetToSafety runs a fade-out, teleport and
 * fade-in sequence, then raises fallResetEvent, which Actor_VO uses for its fall-reset line.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Actor_Water : ActorBehaviour
{
	[SerializeField] private List<PRIDETIX.Common.GameEvents.GameEventTrigger> _eventsOnReset;

	[SerializeField] private ParticleSystem _waterRipples;

	[FMODUnity.EventRef, SerializeField] private string _splashEvent;

	private AnimEvents_Actor _animEvents;
	private Actor_SafeGroundDetection _safeGroundDetection;
	private Actor_Teleport _teleport;
	private Actor_PlayerCamera _camera;
	private Actor_Movement _movement;
	private Actor_Player _player;

	/// <summary>
	/// Zones the actor currently overlaps, kept in registration order; duplicates are refused.
	/// </summary>
	private List<WaterZone> _waterZones = new List<WaterZone>();

	/// <summary>
	/// Ring of recent safe positions; _bufferIndex is the next slot to overwrite, which is also the
	/// oldest sample.
	/// </summary>
	private Vector3[] _safeLandBuffer;
	private int _bufferIndex;
	private float _bufferTimer;

	/// <summary>
	/// Non-null while a reset runs; it doubles as the resetting flag that blocks a second reset.
	/// </summary>
	private System.Collections.IEnumerator _resetRoutine;


	public SecureEvent fallResetEvent { get; private set; } = new SecureEvent();


	public bool inWater
	{
		get
		{
			return _waterZones.Count > 0;
		}
	}

	public float waterThiccness
	{
		get
		{
			if(inWater)
			{
				// When zones overlap, only the first registered zone's value counts.
				return _waterZones[0].thiccness;
			}
			else
			{
				return 1f;
			}
		}
	}

	public bool resetting
	{
		get
		{
			return _resetRoutine != null;
		}
	}


	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);

		_safeGroundDetection = GetBehaviour<Actor_SafeGroundDetection>();
		_teleport = GetBehaviour<Actor_Teleport>();
		_camera = GetBehaviour<Actor_PlayerCamera>();
		_movement = GetBehaviour<Actor_Movement>();
		_player = GetBehaviour<Actor_Player>();

		// Footstep events come from the AnimEvents_Actor held by Actor_Sound; without that
		// behaviour no splash sounds play.
		if(GetBehaviour<Actor_Sound>() != null)
		{
			_animEvents = GetBehaviour<Actor_Sound>().animEvents;
		}

		if (_animEvents != null)
		{
			_animEvents.runStepEvent.AddListener(RunStepReceived);
			_animEvents.walkStepEvent.AddListener(WalkStepReceived);
		}
	}

	private void RunStepReceived(Foot foot)
	{
		if(inWater)
		{
			PlayFMODEventOneShot(_splashEvent, actor.transform.position + Vector3.up);
		}
	}

	private void WalkStepReceived(Foot foot)
	{
		if (inWater)
		{
			PlayFMODEventOneShot(_splashEvent, actor.transform.position + Vector3.up);
		}
	}

	public override void InitializeBehaviour(Actor newActor)
	{
		base.InitializeBehaviour(newActor);

		// Three slots, all seeded with the game start position, so a reset before any safe ground
		// is sampled still has a target.
		_safeLandBuffer = new Vector3[3];

		for (int i = 0; i < _safeLandBuffer.Length; i++)
		{
			_safeLandBuffer[i] = PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.gameStartPosition.position;
		}
	}

	/// <summary>
	/// Overwrites every slot, so the next reset lands here rather than at older samples.
	/// </summary>
	public void FillBuffer(Vector3 position)
	{
		for (int i = 0; i < _safeLandBuffer.Length; i++)
		{
			_safeLandBuffer[i] = position;
		}
	}


	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();

		CleanWaterZones();

		// A sample is taken at most every 0.25 s and only on safe ground, so the slots cover about
		// the last 0.75 s of safe footing. Example: writes go to slots 0, 1 and 2, then the index
		// wraps to 0, the oldest.
		if(_bufferTimer > 0)
		{
			_bufferTimer -= Time.deltaTime;
		}
		else if(_safeGroundDetection != null && _safeGroundDetection.onSafeGround)
		{
			_safeLandBuffer[_bufferIndex] = actor.transform.position;
			_bufferTimer = 0.25f;
			_bufferIndex++;
			_bufferIndex = PRIDETIX.Common.Utility.ExtraMath.Modulus(_bufferIndex, _safeLandBuffer.Length);
		}

		if (inWater)
		{
			Vector3 rippleOrigin = actor.transform.position;
			float closestDistance = Mathf.Infinity;
			// The ripple origin is the closest point on any zone collider to a point 2 units above
			// the actor.
			foreach (var waterZone in _waterZones)
			{
				Vector3 result = waterZone.GetComponent<Collider>().ClosestPoint(actor.transform.position + Vector3.up * 2f);
				float resultDistance = Vector3.Distance((actor.transform.position + Vector3.up * 2f), result);
				if(resultDistance < closestDistance)
				{
					rippleOrigin = result;
					closestDistance = resultDistance;
				}
			}
			Vector3 rippleAdjustment = rippleOrigin;
			// Leads the ripples by a tenth of a second of velocity (4 units/s forward shifts them
			// 0.4 ahead), then pins them 0.01 above the chosen point.
			rippleAdjustment += _movement.customCharacterController.GetComponent<Rigidbody>().velocity * 0.1f;
			rippleAdjustment.y = rippleOrigin.y + 0.01f;
			_waterRipples.transform.position = rippleAdjustment;

			var tempRateModule = _waterRipples.emission;
			// ExtraMath.Map turns horizontal speed, with 0 and 5 as its input range, into an
			// emission rate with 1.5 and 10 as its output range.
			tempRateModule.rateOverTimeMultiplier = PRIDETIX.Common.Utility.ExtraMath.Map(_movement.customCharacterController.GetComponent<Rigidbody>().velocity.XZ().magnitude, 0f, 5f, 1.5f, 10f);

			if (!_waterRipples.isPlaying)
			{
				_waterRipples.Play();
			}
		}
		else
		{
			if(_waterRipples.isPlaying)
			{
				_waterRipples.Stop();
			}
		}
	}

	protected void PlayFMODEventOneShot(string eventPath, Vector3 worldSpacePos)
	{
		if (!string.IsNullOrEmpty(eventPath))
		{
			FMODUnity.RuntimeManager.PlayOneShot(eventPath, worldSpacePos);
		}
	}


	public void RegisterWaterZone(WaterZone waterZone)
	{
		if (!_waterZones.Contains(waterZone))
		{
			_waterZones.Add(waterZone);
		}
	}
	public void RemoveWaterZone(WaterZone waterZone)
	{
		if (_waterZones.Contains(waterZone))
		{
			_waterZones.Remove(waterZone);
		}
	}
	private void CleanWaterZones()
	{
		// Runs backwards so RemoveAt does not shift entries not yet visited; Unity's == null also
		// matches destroyed zones.
		for(int i = _waterZones.Count - 1; i >= 0; i--)
		{
			if(_waterZones[i] == null)
			{
				_waterZones.RemoveAt(i);
			}
		}
	}



	public void ResetToSafety()
	{
		// Ignored while teleporting or while a reset is already running.
		if(CanReset() && !resetting)
		{
			_resetRoutine = ResetToSafetyRoutine();
			StartCoroutine(_resetRoutine);
		}
	}

	private bool CanReset()
	{
		if(_teleport != null && _teleport.teleporting)
		{
			return false;
		}

		return true;
	}

	private System.Collections.IEnumerator ResetToSafetyRoutine()
	{
		//fade to black
		if (_player != null)
		{
			// In split-screen co-op only this player's half fades; otherwise the full screen does.
			if (Multiplayer.multiplayer && Multiplayer.cameraSplit)
			{
				if (_player.isLeadPlayer)
				{
					PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastP1Trigger.Trigger();
				}
				else
				{
					PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastP2Trigger.Trigger();
				}
			}
			else
			{
                PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastTrigger.Trigger();
			}
		}
		if (_camera != null)
		{
			_camera.Pause();
		}

		// The teleport waits half a second so it happens under the fade, with the camera paused.
		yield return new WaitForSeconds(0.5f);

		// Takes the oldest of the three samples.
		int index = _bufferIndex;
		index = PRIDETIX.Common.Utility.ExtraMath.Modulus(index, _safeLandBuffer.Length); //practically not needed, but default allocated positions might complicate things a little
		if (_teleport != null)
		{
			_teleport.Teleport(_safeLandBuffer[index]);
		}

		if (_camera != null)
		{
			_camera.Unpause();
		}

		// Events set in the inspector run after the move, while the screen is still dark.
		PRIDETIX.Common.GameEvents.GameEventManager.Execute(_eventsOnReset);

		yield return new WaitForSeconds(0.5f);

		//fade from black
		if (_player != null)
		{
			if (Multiplayer.multiplayer && Multiplayer.cameraSplit)
			{
				if (_player.isLeadPlayer)
				{
					PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastP1Trigger.Trigger();
				}
				else
				{
					PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastP2Trigger.Trigger();
				}
			}
			else
			{
                PRIDETIX.Common.Utility.ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastTrigger.Trigger();
			}
		}

		// Cleared before the event so listeners already see resetting as false.
		_resetRoutine = null;
		fallResetEvent.Invoke();
	}
}
