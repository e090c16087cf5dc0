/*
 * Adds Fourarms-specific FMOD sounds on top of Actor_Sound: one-shots for heavy pick-ups, push
 * blocks and smashes, and a looping smash sound. The one-shots are wired to behaviour events in
 * AssignActorReferences, each through a delegate that discards the event's argument. The loop is a
 * single EventInstance whose lifetime follows the smashing flag, which is checked on every update.
 * _smashLoopPlaying records whether that instance currently exists.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class Actor_Sound_Fourarms : Actor_Sound
{
    [Header("Heavy Pick Ups")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _spawnHeavyPickUpEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _heavyPickUpEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _throwHeavyPickUpEvent;

    [Header("Push Blocks")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _grabPushBlockEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _movePushBlockEvent;

    [Header("Smash")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _smashEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _smashHitEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _smashLoopEvent;



    private Actor_HeavyPickUp _heavyPickUp;
    private EventInstance _smashLoopInstance;
    private bool _smashLoopPlaying = false;

    
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();

        if (_heavyPickUp != null)
        {
            _heavyPickUp.spawnPickUpEvent.AddListener(delegate (HeavyPickUp hp) { PlayFMODEventOneShot(_spawnHeavyPickUpEvent); });
            _heavyPickUp.pickUpEvent.AddListener(delegate (HeavyPickUp hp) { PlayFMODEventOneShot(_heavyPickUpEvent); });
            _heavyPickUp.throwEvent.AddListener(delegate (HeavyPickUp hp) { PlayFMODEventOneShot(_throwHeavyPickUpEvent); });
        }
        // _pushPull and _smashing are inherited fields. When either is null, its sounds are never
        // hooked up.
        if (_pushPull != null)
        {
            _pushPull.grabBoxEvent.AddListener(delegate () { PlayFMODEventOneShot(_grabPushBlockEvent); });
            _pushPull.moveBoxEvent.AddListener(delegate (PushPullBox.MoveType mt) { PlayFMODEventOneShot(_movePushBlockEvent); });
        }
        if (_smashing!=null)
        {
            _smashing.smashSmashEvent.AddListener(delegate () { PlayFMODEventOneShot(_smashEvent); });
            _smashing.smashHitEvent.AddListener(delegate () { PlayFMODEventOneShot(_smashHitEvent); });
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        UpdateSmashLoop();
    }

    void UpdateSmashLoop()
    {
        // Nothing happens here without a smashing behaviour and a loop event path.
        if (_smashing != null && !string.IsNullOrEmpty(_smashLoopEvent))
        {
            if (_smashing.smashing)
            {
                //start the loop
                if (!_smashLoopPlaying)
                {
                    _smashLoopPlaying = true;
                    _smashLoopInstance = RuntimeManager.CreateInstance(_smashLoopEvent);

                    _smashLoopInstance.start();
                }
            }
            else
            {
                //stop the loop
                if (_smashLoopPlaying)
                {
                    // Stopping with a fade-out and then releasing lets FMOD free the instance once
                    // the fade ends.
                    _smashLoopPlaying = false;
                    _smashLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _smashLoopInstance.release();
                }
            }

            //update 3d position
            if (_smashLoopPlaying == true)
            {
                // Keeps the looping sound positioned on this game object while it plays.
                _smashLoopInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        //stop the loop
        if(_smashLoopPlaying)
        {
            _smashLoopPlaying = false;
            _smashLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _smashLoopInstance.release();
        }
    }
}
