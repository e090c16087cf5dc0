/*
 * Plays the flame form's sounds. It plays one-shots when the flamethrower starts and on an upward
 * flame boost, and manages a looping flamethrower sound each update. The loop instance is created
 * while shooting and not prewarming, repositioned every frame, and then stopped with a fade-out
 * and released when shooting ends or the behaviour terminates. _fireShootSoundPlaying records
 * whether an instance is live, so each one is created and released only once.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using PRIDETIX.Common;
using UnityEngine;

public class Actor_Sound_Heatblast : Actor_Sound
{
    #region Actor_Sound_Heatblast

    #region Fields

    [Header("Flamethrower")]
    [EventRef, SerializeField] private string _beginFlamethrowerEvent;
    [EventRef, SerializeField] private string _flamethrowerLoopEvent;

    [Header("Double Jumps")]
    [EventRef, SerializeField] private string _doubleJumpEvent;

    private Actor_FlameBoost _flameBoost;
    private bool _fireShootSoundPlaying;
    private FMOD.Studio.EventInstance _fireShootInstance;
    #endregion
    #region Behaviours

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _flameBoost = GetBehaviour<Actor_FlameBoost>();

        // _fireShoot is inherited rather than looked up here; each listener is skipped when its
        // behaviour is absent.
        if(_fireShoot != null){ _fireShoot.startFireShootEvent.AddListener(StartFireShootReceived); }
        if (_flameBoost != null){ _flameBoost.upBoostEvent.AddListener(BoostReceived); }
        
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // With no loop event assigned, all of the loop handling is skipped.
        if (!string.IsNullOrEmpty(_flamethrowerLoopEvent))
        {
            if (_fireShoot != null && _fireShoot.shooting && !_fireShoot.prewarming)
            {
                if (!_fireShootSoundPlaying)
                {
                    _fireShootSoundPlaying = true;
                    _fireShootInstance = FMODUnity.RuntimeManager.CreateInstance(_flamethrowerLoopEvent);
                    _fireShootInstance.start();
                }
            }
            else
            {
                if (_fireShootSoundPlaying)
                {
                    _fireShootSoundPlaying = false;
                    // ALLOWFADEOUT lets the event fade out, and release frees the instance, so the
                    // next shot creates a fresh one.
                    _fireShootInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _fireShootInstance.release();
                }
            }

            if (_fireShootSoundPlaying)
            {
                // Updates the 3D position every frame from this GameObject so the loop follows the
                // actor.
                _fireShootInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
            }
                    
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Ends a loop still playing when the behaviour shuts down.
        if (_fireShootSoundPlaying)
        {
            _fireShootSoundPlaying = false;
            _fireShootInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _fireShootInstance.release();
        }
    }
    

    #endregion
    #region Music

    private void BoostReceived(float power)
    {
        PlayFMODEventOneShot(_doubleJumpEvent);
    }
    private void StartFireShootReceived()
    {
        PlayFMODEventOneShot(_beginFlamethrowerEvent);
    }

    #endregion
    
    #endregion
}
