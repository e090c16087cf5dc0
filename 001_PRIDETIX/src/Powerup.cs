/*
 * When triggered, fires its popup event trigger with true and then destroys its own game object.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Powerup : TriggerObject
{
    [SerializeField] private GameEventTrigger _popupTrigger = default;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        _popupTrigger.Trigger(true);
        Destroy(gameObject);
    }
}
