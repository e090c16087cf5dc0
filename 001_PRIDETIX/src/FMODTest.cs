/*
 * Context-menu harness for one FMOD event: starting creates, registers and plays an instance under
 * the event path, and stopping fades out and releases whatever FMODEventManager returns for that
 * path.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class FMODTest : MonoBehaviour
{
	[SerializeField, EventRef] private string _event = null;

	[ContextMenu("Start event")]
	private void StartEvent()
	{
		EventInstance eventInstance = RuntimeManager.CreateInstance(_event);
		FMODEventManager.RegisterEvent(_event, eventInstance);
		eventInstance.start();
	}

	[ContextMenu("Stop event")]
	private void StopEvent()
	{
		var eventInstances = FMODEventManager.GetEventInstances(_event);
		foreach(EventInstance eventInstance in eventInstances)
		{
			eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			eventInstance.release();
		}
	}
}
