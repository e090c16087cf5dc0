/*
 * Plays a one-shot FMOD event at its event time; an empty path plays nothing.
 */
using FMODUnity;
using UnityEngine;

public class FXAct_SoundEffect : FXAct_Event
{
    [EventRefAttribute]
    [SerializeField]
    private string _fmodEvent;
    private FMOD.Studio.EventInstance _fmodEventInstance;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();

        if (!string.IsNullOrEmpty(_fmodEvent))
        {
            _fmodEventInstance = RuntimeManager.CreateInstance(_fmodEvent);
            _fmodEventInstance.start();
            // Releasing right after start lets FMOD free the instance once the sound finishes, so
            // nothing has to stop it later.
            _fmodEventInstance.release();
        }
    }

    public override Color GetActionColor()
    {
        return Color.cyan;
    }
}
