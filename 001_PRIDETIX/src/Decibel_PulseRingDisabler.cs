/*
 * Trigger that runs its configured events and stops the linked spawner from making further rings;
 * rings already spawned keep running.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

public class Decibel_PulseRingDisabler : TriggerObject
{
    [SerializeField] private Decibel_PulseRingSpawner _pulseRingSpawner;
    [SerializeField] protected List<GameEventTrigger> _triggersOnDisable;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        GameEventManager.Execute(_triggersOnDisable);

        _pulseRingSpawner.Disable();
    }
}
