/*
 * Other actors still get the base trigger handling, but they neither teleport nor fire
 * _triggersOnTeleport; for Lord Decibel, the teleport starts before those events run.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whenever something enters this trigger volume, starts its teleport. 
/// </summary>
public class Decibel_TeleportTile : TriggerObject
{
    [SerializeField] protected List<GameEventTrigger> _triggersOnTeleport;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        Actor_LordDecibel lordDecibel = actor.GetBehaviour<Actor_LordDecibel>();

        if (lordDecibel != null)
        {
            lordDecibel.StartTeleport();

            GameEventManager.Execute(_triggersOnTeleport);
        }
    }
}
