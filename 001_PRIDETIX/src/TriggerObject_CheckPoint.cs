/*
 * A checkpoint trigger that runs its own event list when reached. On respawn, it runs the global
 * fade-to-black trigger followed by its respawn events, passing the caller's callback to
 * GameEventManager. respawnLocation gives CheckPointSet the respawn position and facing.
 */
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class TriggerObject_CheckPoint : TriggerObject
{
    [SerializeField]
    private Transform _respawnLocation;

    [SerializeField]
    private List<GameEventTrigger> _reachedEvents;
    [SerializeField]
    private List<GameEventTrigger> _respawnEvents;

    public Transform respawnLocation { get { return _respawnLocation; } }

    public void Reached()
    {
        GameEventManager.Execute(_reachedEvents);
    }

    public void Respawn(System.Action callback)
    {
        List<GameEventTrigger> gameEvents = new List<GameEventTrigger>();
        // Added first so the fade comes ahead of the scene's own respawn events in the list.
        gameEvents.Add(ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackTrigger);
        gameEvents.AddRange(_respawnEvents);
        GameEventManager.Execute(gameEvents, callback);
    }
}
