/*
 * Plays this actor's FMOD sounds for super speed, speed boosts and rail grinding. One-shot events
 * are played from listeners that AssignActorReferences attaches to the super speed, movement
 * control and rail grind behaviours. Two looping instances, one for super speed and one for
 * grinding, are started and stopped in UpdateBehaviour by polling state each frame. A bool per
 * loop records whether its instance is live, and TerminateBehaviour stops any loop still playing.
 */
using UnityEngine;
using UnityEngine.Events;

public class Actor_Sound_XLR8 : Actor_Sound
{
    /// <summary>
    /// Each string is an FMOD event path set in the inspector; an empty loop path turns off all
    /// handling of that loop.
    /// </summary>
    [Header("Super Speed")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _superSpeedBeginChargeEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _superSpeedChargeReadyEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _superSpeedTakeOffEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _superSpeedLoopEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _whackIntoWallEvent;

    [Header("Grinding")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _landOnRailEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _grindLoopEvent;
    [FMODUnity.EventRef]
    [SerializeField]
    private string _jumpOffRailEvent;

    [Header("Speed Boost")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _speedBoostEvent;

    private Actor_XLR8MovementControl _xlr8MovementControl;
    
    /// <summary>
    /// True while the matching instance has been created and not yet released. It prevents starting
    /// a second instance or stopping one already released.
    /// </summary>
    private bool _playingSuperSpeedSound;
    private bool _playingGrindSound;
    
    private FMOD.Studio.EventInstance _superSpeedSoundInstance;
    private FMOD.Studio.EventInstance _grindSoundInstance;    

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _xlr8MovementControl = GetBehaviour<Actor_XLR8MovementControl>();

        // _superSpeed and _railGrind are inherited; a missing behaviour leaves its sounds
        // unsubscribed.
        if (_superSpeed != null)
        {
            _superSpeed.beginChargeEvent.AddListener(BeginChargeReceived);
            _superSpeed.chargeReadyEvent.AddListener(ChargeReadyReceived);
            _superSpeed.failSuperSpeedEvent.AddListener(FailSuperSpeedReceived);
            _superSpeed.beginSpeedBoostEvent.AddListener(BeginSpeedBoostReceived);
        }
        if (_xlr8MovementControl != null)
        {
            _xlr8MovementControl.takeOffEvent.AddListener(TakeOffReceived);
        }
        if (_railGrind != null)
        {
            _railGrind.grindStartedEvent.AddListener(GrindStartReceived);
            _railGrind.grindEndedEvent.AddListener(GrindEndReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Super speed sound
        if (!string.IsNullOrEmpty(_superSpeedLoopEvent))
        {
            // The loop stops when either behaviour is missing or super speed is in its None state.
            // The volume line below therefore only runs while the movement control exists.
            if (_superSpeed == null || _xlr8MovementControl == null || _superSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.None)
            {
                if (_playingSuperSpeedSound == true)
                {
                    _playingSuperSpeedSound = false;
                    // Stopping with fade-out and then releasing lets FMOD finish the fade before
                    // it frees the instance.
                    _superSpeedSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _superSpeedSoundInstance.release();
                }
            }
            else
            {
                if (_playingSuperSpeedSound == false)
                {
                    _playingSuperSpeedSound = true;
                    _superSpeedSoundInstance = FMODUnity.RuntimeManager.CreateInstance(_superSpeedLoopEvent);
                    _superSpeedSoundInstance.start();
                }
            }

            if (_playingSuperSpeedSound)
            {
                // Volume follows the movement control's super speed value each frame, and the 3D
                // position follows the actor.
                _superSpeedSoundInstance.setVolume(_xlr8MovementControl.superSpeedSpeed);
                _superSpeedSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(actor.transform));
            }
        }

        // Grind sound
        if (!string.IsNullOrEmpty(_grindLoopEvent))
        {
            // The grind loop follows the rail grind's grinding flag; the start and end events
            // drive only the one-shots.
            if (_railGrind == null || _railGrind.grinding == false)
            {
                if (_playingGrindSound == true)
                {
                    _playingGrindSound = false;
                    _grindSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _grindSoundInstance.release();
                }
            }
            else
            {
                if (_playingGrindSound == false)
                {
                    _playingGrindSound = true;
                    _grindSoundInstance = FMODUnity.RuntimeManager.CreateInstance(_grindLoopEvent);
                    _grindSoundInstance.start();
                }
            }

            if (_playingGrindSound)
            {
                // Only position is updated each frame; the grind loop's volume stays as started.
                _grindSoundInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(actor.transform));
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Stop looping sounds when the actor terminates
        if (_playingSuperSpeedSound == true)
        {
            _playingSuperSpeedSound = false;
            _superSpeedSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _superSpeedSoundInstance.release();
        }

        if (_playingGrindSound == true)
        {
            _playingGrindSound = false;
            _grindSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _grindSoundInstance.release();
        }
    }

    private void BeginChargeReceived()
    {
        PlayFMODEventOneShot(_superSpeedBeginChargeEvent);
    }

    private void ChargeReadyReceived()
    {
        PlayFMODEventOneShot(_superSpeedChargeReadyEvent);
    }

    private void FailSuperSpeedReceived()
    {
        PlayFMODEventOneShot(_whackIntoWallEvent);
    }

    private void TakeOffReceived()
    {
        PlayFMODEventOneShot(_superSpeedTakeOffEvent);
    }

    private void BeginSpeedBoostReceived()
    {
        PlayFMODEventOneShot(_speedBoostEvent);
    }

    private void GrindStartReceived(GrindRail grindRail)
    {
        // The start and end of a ride each play a one-shot, alongside the grind loop managed in
        // UpdateBehaviour.
        PlayFMODEventOneShot(_landOnRailEvent);
    }

    private void GrindEndReceived(GrindRail grindRail)
    {
        PlayFMODEventOneShot(_jumpOffRailEvent);
    }
}
