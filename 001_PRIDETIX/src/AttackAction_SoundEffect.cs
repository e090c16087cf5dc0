/*
 * Plays the FMOD event as a one-shot when the event time is crossed. It is placed at the parent
 * actor, or at the attack's own position when there is no actor.
 */
using UnityEngine;
using FMODUnity;

public class AttackAction_SoundEffect : AttackAction_Event
{
    [EventRef]
    [SerializeField]
    private string _fmodEvent;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();
        if (!string.IsNullOrEmpty(_fmodEvent))
        {
            if (_parentAttack.parentActor == null)
            {
                RuntimeManager.PlayOneShot(_fmodEvent, _parentAttack.transform.position);
            }
            else
            {
                RuntimeManager.PlayOneShot(_fmodEvent, _parentAttack.parentActor.transform.position);
            }
        }
    }
}
