/*
 * Static bridge from global game events to FMOD. At runtime load it subscribes to three events
 * held by the GlobalReferences singleton, which play one-shot sounds or set a parameter on an
 * event through FMODEventManager. RuntimeInitializeOnLoadMethod wires this up with no scene
 * object.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class EventReceiver_FMOD
{
	[UnityEngine.RuntimeInitializeOnLoadMethod]
	static void Initialize()
	{
		ScriptableObjectSingleton<GlobalReferences>.instance.FMODEvent.AddListener(FMODEventReceived);
		ScriptableObjectSingleton<GlobalReferences>.instance.FMODEvent3D.AddListener(FMODEventReceived);
		ScriptableObjectSingleton<GlobalReferences>.instance.FMODParameterEvent.AddListener(FMODParameterReceived);
	}
	
	private static void FMODEventReceived(GameEventInfo info)
	{
		// Events with an empty path are skipped. With a "Location" object, the sound plays at that
		// object's world position; without one, it plays with no position.
		if (!string.IsNullOrEmpty(info.GetFMODEvent("Event")))
		{
			if (info.GetObject("Location") != null)
			{
				Vector3 worldSpacePos = info.GetObject<GameObject>("Location").transform.position;
				PlayFMODEventOneShot(info.GetFMODEvent("Event"), worldSpacePos);
			}
			else
			{
				PlayFMODEventOneShot(info.GetFMODEvent("Event"));
			}
		}
	}

	private static void FMODParameterReceived(GameEventInfo info)
	{
		string eventPath = info.GetFMODEvent("Event");
		string paramKey = info.GetString("Parameter");
		float value = info.GetFloat("Value");
			
		FMODEventManager.SetParameterOnEvent(eventPath, paramKey, value);
	}
	
	private static void PlayFMODEventOneShot(string eventPath)
	{
		if (!string.IsNullOrEmpty(eventPath))
		{
			RuntimeManager.PlayOneShot(eventPath);
		}
	}
	
	private static void PlayFMODEventOneShot(string eventPath, Vector3 worldSpacePos)
	{
		if (!string.IsNullOrEmpty(eventPath))
		{
			RuntimeManager.PlayOneShot(eventPath, worldSpacePos);
		}
	}
}
