using FMODUnity;
using UnityEngine;

/// <summary>
/// Trigger volume that sets its FMOD parameters when an actor enters it. FMOD_TriggerEvent calls
/// TriggerParameters again to restore it when a later-entered volume is left.
/// </summary>
public class TriggerObject_FmodAction : TriggerObject
{
    [SerializeField]
    private StudioParameterTrigger _fmodTrigger;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        TriggerParameters();
    }

    public void TriggerParameters()
    {
        if (_fmodTrigger != null)
        {
            _fmodTrigger.TriggerParameters();
        }
    }
}
