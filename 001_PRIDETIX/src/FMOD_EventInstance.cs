/*
 * Starts one FMOD event instance after a configurable delay and keeps it for the lifetime of this
 * component. It registers the instance with FMODEventManager under the emitter's event path, and
 * on destroy fades it out and releases it.
 */
using FMODUnity;
using PRIDETIX.Common.Utility;
using System.Collections;
using UnityEngine;

public class FMOD_EventInstance : MonoBehaviour
{
    [SerializeField]
    private StudioEventEmitter _fmodEvent;
    [SerializeField]
    private float _initializeAfterSeconds;

    private FMOD.Studio.EventInstance _eventInstance;
    private int _paramterCount;

    private void Start()
    {
        CoroutineRunner.RunCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        yield return new WaitForSeconds(_initializeAfterSeconds);

        _eventInstance = RuntimeManager.CreateInstance(_fmodEvent.Event);
        _eventInstance.start();

        FMODEventManager.RegisterEvent(_fmodEvent.Event, _eventInstance);

        _eventInstance.getParameterCount(out _paramterCount);
    }

    private void OnDestroy()
    {
        // Deregistration must use the same path as registration so the instance leaves the right
        // set.
        FMODEventManager.DeregisterEvent(_fmodEvent.Event, _eventInstance);
        _eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _eventInstance.release();
    }
}
