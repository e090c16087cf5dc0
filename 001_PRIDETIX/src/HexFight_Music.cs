/*
 * Plays the boss music as one FMOD instance and switches sections by parameter. Each fight event
 * (follow, platform fight, stairs, final) zeroes every parameter and then sets the matching one to
 * 1. Start creates, registers and starts the instance, and OnDestroy deregisters, fades out and
 * releases it.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using PRIDETIX.Common.Utility;

public class HexFight_Music : MonoBehaviour
{
	[SerializeField] private HexFight_HexMover _mover = null;
	[SerializeField] private HexFight_HexAttack _attack = null;
	[SerializeField] private HexFight_FinalFightController _finalFight = null;
	[SerializeField] private StudioEventEmitter _fmodEvent = null;

	private EventInstance _eventInstance;
	/// <summary>
	/// Read once in Start; ResetParameters walks indices 0 to count-1 and skips any index that does
	/// not return OK.
	/// </summary>
	private int _paramterCount;

	private void Start()
	{
		_eventInstance = RuntimeManager.CreateInstance(_fmodEvent.Event);
		FMODEventManager.RegisterEvent(_fmodEvent.Event, _eventInstance);
		_eventInstance.start();
		_eventInstance.getParameterCount(out _paramterCount);

		_mover.followEvent.AddListener(() => { SetParameter("HexFight_FollowHex"); });
		_mover.platformFightEvent.AddListener(() => { SetParameter("HexFight_PlatformFight"); });
		_attack.stairsEvent.AddListener(() => { SetParameter("HexFight_Stairs"); });
		_finalFight.finalFightEvent.AddListener(() => { SetParameter("HexFight_Final"); });
	}

	private void OnDestroy()
	{
		FMODEventManager.DeregisterEvent(_fmodEvent.Event, _eventInstance);
		_eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		_eventInstance.release();
	}

	private void SetParameter(string parameter)
    {
		// Resetting first leaves only one section parameter at 1 at a time.
		ResetParameters();
		FMODEventManager.SetParameterOnEvent(_fmodEvent.Event, parameter, 1f);
	}

	private void ResetParameters()
	{
		ParameterInstance param;
		for(int i = 0; i < _paramterCount; i++)
		{
			if(_eventInstance.getParameterByIndex(i, out param) == FMOD.RESULT.OK)
			{
				param.setValue(0f);
			}
		}
	}
}
