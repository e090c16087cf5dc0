/*
 * Adds scooter sounds to the inherited actor sound behaviour. Push and speed-boost events each
 * play a one-shot. A looping FMOD instance exists only while the scooter is enabled and the actor
 * is grounded, and its position and volume are updated every frame from the scooter's speed.
 * Termination stops any running loop.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class Actor_Sound_Ben : Actor_Sound
{
    #region Serialized
    #region Scooter
    [Header("Scooter")]
    [EventRef, SerializeField] private string _scooterEvent;
    [EventRef, SerializeField] private string _speedBoostEvent;
    #endregion

    #region Scooter Push
    [Header("Scooter Push")]
    [EventRef, SerializeField] private string _scooterPushEvent;
    #endregion
    #endregion

    private EventInstance _scooterInstance;
    /// <summary>
    /// True exactly while _scooterInstance holds a started instance; each grounded stretch creates
    /// a fresh one.
    /// </summary>
    private bool _scooterSoundPlaying;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _animEvents.scooterPushEvent.AddListener(ScooterPushReceived);

        if (_scooter != null)
        {
            _scooter.speedBoostEvent.AddListener(SpeedBoostReceived);
        }
    }

    private void ScooterPushReceived()
    {
        PlayFMODEventOneShot(_scooterPushEvent);
    }

    private void SpeedBoostReceived()
    {
        PlayFMODEventOneShot(_speedBoostEvent);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // With no event configured the loop is never created.
        if (string.IsNullOrEmpty(_scooterEvent) == false)
        {
            if (_scooter != null && _scooter.scooterEnabled && _movement.IsGrounded())
            {
                if (_scooterSoundPlaying == false)
                {
                    _scooterSoundPlaying = true;
                    _scooterInstance = RuntimeManager.CreateInstance(_scooterEvent);
                    _scooterInstance.start();
                }
            }
            else
            {
                if (_scooterSoundPlaying == true)
                {
                    _scooterSoundPlaying = false;
                    // ALLOWFADEOUT lets the sound finish its tail, and release frees the instance
                    // once it has stopped.
                    _scooterInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    _scooterInstance.release();
                }
            }

            if (_scooterSoundPlaying)
            {
                _scooterInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                // Volume is speed divided by 10, clamped to 0..1; e.g. speed 5 gives 0.5 and 10 or
                // more gives full volume.
                _scooterInstance.setVolume(Mathf.Clamp01(_scooter.scooterSpeed * 0.1f));
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_scooterSoundPlaying)
        {
            _scooterSoundPlaying = false;
            _scooterInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            _scooterInstance.release();
        }
    }
}
