/*
 * Adds surfing audio: a one-shot when bridging starts, and a looping event that exists only while
 * the bridge state is Bridging and follows the actor's position each frame. _surfSoundPlaying
 * records whether the loop instance is live. The loop is created once per spell of bridging, and
 * is stopped with fade-out and released once, either on leaving Bridging or on termination.
 */
using FMODUnity;
using UnityEngine;

public class Actor_Sound_Diamondhead : Actor_Sound
{
    [Header("Surfing")]
    [EventRef] [SerializeField] string _beginSurfEvent = null;
    [EventRef] [SerializeField] string _surfLoopEvent = null;

    bool _surfSoundPlaying;
    FMOD.Studio.EventInstance _surfLoopInstance;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        if (_crystalBridge != null)
        {
            _crystalBridge.startedBridgingEvent.AddListener(StartedBridgingReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Surf loop
        if (!string.IsNullOrEmpty(_surfLoopEvent))
        {
            // With no loop event assigned, this whole block is skipped, including the stop branch.
            if (_crystalBridge != null && _crystalBridge.bridgeState == Actor_CrystalBridge.BridgeState.Bridging)
            {
                if (!_surfSoundPlaying)
                {
                    _surfSoundPlaying = true;
                    _surfLoopInstance = RuntimeManager.CreateInstance(_surfLoopEvent);
                    _surfLoopInstance.start();
                }
            }
            else
            {
                if (_surfSoundPlaying)
                {
                    _surfSoundPlaying = false;
                    _surfLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _surfLoopInstance.release();
                }
            }

            if (_surfSoundPlaying)
            {
                // Updates the 3D position every frame so the loop follows the actor.
                _surfLoopInstance.set3DAttributes(RuntimeUtils.To3DAttributes(actor.transform));
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_surfSoundPlaying)
        {
            _surfSoundPlaying = false;
            _surfLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _surfLoopInstance.release();
        }
    }

    void StartedBridgingReceived()
    {
        PlayFMODEventOneShot(_beginSurfEvent);
    }
}
