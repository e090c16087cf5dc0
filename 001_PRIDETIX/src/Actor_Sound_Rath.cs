/*
 * Plays Rath's FMOD sounds in response to free-running, sniff-and-dig and roar events from
 * behaviours the base class provides. One-shot events are chosen by element type on landing and
 * leaving. Two looping sounds, the swing-pole loop and the rage loop with its snapshot, are driven
 * by polling state in UpdateBehaviour. Each loop has a playing flag, so its instance is created
 * once on entry and stopped and released once on exit, and TerminateBehaviour releases any loop
 * still running.
 */
using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using FMOD.Studio;

public class Actor_Sound_Rath : Actor_Sound
{
    [Header("Freerunning")]
    [EventRef, SerializeField] private string _landOnBalancePoleEvent;
    [EventRef, SerializeField] private string _jumpOffBalancePoleEvent;
    [EventRef, SerializeField] private string _landOnWallPointEvent;
    [EventRef, SerializeField] private string _jumpOffWallPointEvent;
    [EventRef, SerializeField] private string _landOnSwingPoleEvent;
    [EventRef, SerializeField] private string _jumpOffSwingPoleEvent;
    [EventRef, SerializeField] private string _swingPoleLoopEvent;
    /// <summary>
    /// True while _swingPoleEventInstance has been created and started and not yet released; it
    /// turns the per-frame state check into start and stop edges.
    /// </summary>
    private bool _swingPoleSoundPlaying;
    private EventInstance _swingPoleEventInstance;

    [Header("Sniff and Dig")]
    [EventRef, SerializeField] private string _sniffEvent;
    [EventRef, SerializeField] private string _digEvent;

    [Header("Roar")]
    [EventRef, SerializeField] private string _roarEvent;
    [EventRef, SerializeField] private string _rageLoopEvent;
    [EventRef, SerializeField] private string _rageLoopSnapshot;
    private EventInstance _roarInstance;
    private EventInstance _rageSnapshotInstance;
    /// <summary>
    /// Same role for the rage loop and snapshot, which always start and stop together.
    /// </summary>
    private bool _rageLoopSoundPlaying;
    private EventInstance _rageLoopInstance;

    public override void AssignActorReferences(Actor newActor)
    {
        // makes this.actor safe
        base.AssignActorReferences(newActor);

        // subscribes to freerunning behaviours
        if (_freeRunning != null)
        {
            _freeRunning.leaveElementEvent.AddListener(JumpOffElementReceived);
            _freeRunning.arriveAtElementEvent.AddListener(ArriveAtElementReceived);
        }

        // subscribes to sniff and dig behaviours
        if (_sniff != null)
        {
            _sniff.sniffEvent.AddListener(SniffReceived);
            _sniff.digEvent.AddListener(DigReceived);
        }

        // subscribes to roar behaviours
        if (_roar != null)
        {
            _roar.roarEvent.AddListener(RoarReceived);
            _roar.cancelRoarEvent.AddListener(CancelRoarReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // if there's a swingPoleLoopEvent
        if (string.IsNullOrEmpty(_swingPoleLoopEvent) == false)
        {
            // if the actor is on a swingpole
            if (_freeRunning != null && _freeRunning.onElement == true && _freeRunning.currentElement != null && _freeRunning.currentElement as FreeRun_SwingPole)
            {
                // if it's the start of being on a swingpole
                if (_swingPoleSoundPlaying == false)
                {
                    _swingPoleSoundPlaying = true;

                    // A new instance is created on each entry onto a swing pole, since the
                    // previous one was released on exit.
                    _swingPoleEventInstance = RuntimeManager.CreateInstance(_swingPoleLoopEvent);
                    _swingPoleEventInstance.start();
                }
            }
            // if it's the end of being on a swingpole
            else
            {
                if (_swingPoleSoundPlaying == true)
                {
                    _swingPoleSoundPlaying = false;

                    // ALLOWFADEOUT lets the loop fade rather than cut off; release frees the
                    // instance once it has stopped.
                    _swingPoleEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                    _swingPoleEventInstance.release();
                }
            }

            // if the swingpole loop sound is playing it must be 3d tracking the actor
            if (_swingPoleSoundPlaying == true)
                _swingPoleEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(actor.transform));
        }

        if (string.IsNullOrEmpty(_rageLoopEvent) == false)
        {
            if (_roar != null && _roar.enraged == true)
            {
                if (_rageLoopSoundPlaying == false)
                {
                    _rageLoopSoundPlaying = true;

                    _rageLoopInstance = RuntimeManager.CreateInstance(_rageLoopEvent);
                    _rageLoopInstance.start();

                    // The snapshot plays alongside the loop but, unlike it, is not given 3D
                    // attributes below.
                    _rageSnapshotInstance = RuntimeManager.CreateInstance(_rageLoopSnapshot);
                    _rageSnapshotInstance.start();
                }
            }
            else
            {
                if (_rageLoopSoundPlaying == true)
                {
                    _rageLoopSoundPlaying = false;

                    _rageLoopInstance.stop(STOP_MODE.ALLOWFADEOUT);
                    _rageLoopInstance.release();

                    _rageSnapshotInstance.stop(STOP_MODE.ALLOWFADEOUT);
                    _rageSnapshotInstance.release();
                }
            }

            // if the roar/rage loop sound is playing it must be 3d tracking the the actor
            if (_rageLoopSoundPlaying == true)
                _rageLoopInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(actor.transform));
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Stops loops still running at termination, since only this method and UpdateBehaviour
        // ever stop them.
        if (_swingPoleSoundPlaying == true)
        {
            _swingPoleSoundPlaying = false;

            _swingPoleEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
            _swingPoleEventInstance.release();
        }

        if (_rageLoopSoundPlaying == true)
        {
            _rageLoopSoundPlaying = false;

            _rageLoopInstance.stop(STOP_MODE.ALLOWFADEOUT);
            _rageLoopInstance.release();

            _rageSnapshotInstance.stop(STOP_MODE.ALLOWFADEOUT);
            _rageSnapshotInstance.release();
        }
    }

    // called every time an element is left, regardless of whether the actor was on one
    private void JumpOffElementReceived(FreeRunElement freeRunElement)
    {
        // Checks run in order and the first match returns; an element of none of these types plays
        // nothing.
        if (freeRunElement as FreeRun_BalancePole)
        {
            PlayFMODEventOneShot(_jumpOffBalancePoleEvent);
            return;
        }

        if (freeRunElement as FreeRun_WallPoint)
        {
            PlayFMODEventOneShot(_jumpOffWallPointEvent);
            return;
        }

        if (freeRunElement as FreeRun_SwingPole)
        {
            PlayFMODEventOneShot(_jumpOffSwingPoleEvent);
            return;
        }
    }

    /// <summary>
    /// Mirrors JumpOffElementReceived with the landing events for the same three element types.
    /// </summary>
    private void ArriveAtElementReceived(FreeRunElement freeRunElement)
    {
        if (freeRunElement as FreeRun_BalancePole)
        {
            PlayFMODEventOneShot(_landOnBalancePoleEvent);
            return;
        }

        if (freeRunElement as FreeRun_WallPoint)
        {
            PlayFMODEventOneShot(_landOnWallPointEvent);
            return;
        }

        if (freeRunElement as FreeRun_SwingPole)
        {
            PlayFMODEventOneShot(_landOnSwingPoleEvent);
            return;
        }
    }

    private void SniffReceived()
    {
        PlayFMODEventOneShot(_sniffEvent);
    }

    private void DigReceived()
    {
        PlayFMODEventOneShot(_digEvent);
    }

    /// <summary>
    /// The roar is positioned once when it starts and is not updated afterwards, unlike the two
    /// loops.
    /// </summary>
    private void RoarReceived()
    {
        if (string.IsNullOrEmpty(_roarEvent) == false)
        {
            _roarInstance = RuntimeManager.CreateInstance(_roarEvent);
            _roarInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(actor.transform));
            _roarInstance.start();
        }
    }

    private void CancelRoarReceived()
    {
        // Ends the instance from the latest RoarReceived with a fade-out and releases it.
        _roarInstance.stop(STOP_MODE.ALLOWFADEOUT);
        _roarInstance.release();
    }
}
