using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// One gate of a checkpoint race: while active, the first player through it reaches it, which runs
/// its events and raises checkpointReachedEvent. Its active object shows only while it is active.
/// </summary>
public class TriggerObject_RaceCheckpoint : TriggerObject
{
    [SerializeField] private GameObject _activeObject;
    [SerializeField] private List<GameEventTrigger> _reachedEvents;

    public SecureEvent checkpointReachedEvent { get; private set; } = new SecureEvent();
    public bool isActive { get; private set; }
    public bool reached { get; private set; }

    public virtual void ActivateCheckpoint()
    {
        isActive = true;
        if (_activeObject != null) _activeObject.SetActive(true);
    }

    public virtual void DeactivateCheckpoint()
    {
        isActive = false;
        if (_activeObject != null) _activeObject.SetActive(false);
    }

    /// <summary>
    /// Makes a reached checkpoint reachable again.
    /// </summary>
    public override void ForceReset()
    {
        base.ForceReset();
        reached = false;
    }

    public override bool CanTrigger(Actor actor)
    {
        return base.CanTrigger(actor) && isActive && !reached && actor.GetBehaviour<Actor_Player>() != null;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        reached = true;
        GameEventManager.Execute(_reachedEvents);
        checkpointReachedEvent.Invoke();
    }
}
