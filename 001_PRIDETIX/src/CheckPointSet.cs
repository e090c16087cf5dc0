/*
 * Links a group of child checkpoints and death boxes. Touching a checkpoint makes it current.
 * Touching a death box runs the current checkpoint's respawn events and teleports every player to
 * its respawn point, then fires RespawnEvent and fades back in after timed delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class CheckPointSet : MonoBehaviour
{
    [SerializeField]
    private float _respawnDelay = 1f;
    public SecureEvent CheckPointEvent = new SecureEvent();
    public SecureEvent RespawnEvent = new SecureEvent();

    TriggerObject_CheckPoint[] _checkpoints;
    TriggerObject_DeathBox[] _respawns;
    /// <summary>
    /// Static, so the current index is shared by every CheckPointSet and kept across scene loads;
    /// it can exceed this set's checkpoint count.
    /// </summary>
    static int _currentIndex;

    /// <summary>
    /// Indexes without the range check that InvokeRespawn makes.
    /// </summary>
    public TriggerObject_CheckPoint currentCheckpoint
    {
        get
        {
            return _checkpoints[_currentIndex];
        }
    }

    void Awake()
    {
        _checkpoints = GetComponentsInChildren<TriggerObject_CheckPoint>();
        foreach (var checkpoint in _checkpoints)
        {
            checkpoint.triggerEvent.AddListener(CheckPointReached);
        }

        _respawns = GetComponentsInChildren<TriggerObject_DeathBox>();
        foreach (var respawn in _respawns)
        {
            respawn.triggerEvent.AddListener(InvokeRespawn);
        }
    }

    void CheckPointReached(TriggerObject trigger)
    {
        // Reaching a checkpoint again re-runs its reached events and CheckPointEvent.
        for (int i = 0; i < _checkpoints.Length; i++)
        {
            if (_checkpoints[i] == trigger)
            {
                _currentIndex = i;
                _checkpoints[i].Reached();
                CheckPointEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Respawn is passed as the callback for the checkpoint's event execution rather than being
    /// called directly here.
    /// </summary>
    public void InvokeRespawn()
    {
        if (_currentIndex < _checkpoints.Length)
            _checkpoints[_currentIndex].Respawn(Respawn);
    }

    void InvokeRespawn(TriggerObject trigger)
    {
        // Ignores triggers that are not this set's own death boxes.
        for (int i = 0; i < _respawns.Length; i++)
        {
            if (_respawns[i] == trigger)
            {
                InvokeRespawn();
            }
        }
    }

    void Respawn()
    {
        for (int i = 0; i < Actor_Player.players.Count; i++)
        {
            // Uses the respawn transform's position and takes its y rotation as the facing.
            Actor_Player.players[i].GetBehaviour<Actor_Teleport>().Teleport(_checkpoints[_currentIndex].respawnLocation.position, _checkpoints[_currentIndex].respawnLocation.eulerAngles.y, true, false);
        }
        StartCoroutine(RespawnRoutine());
    }

    /// <summary>
    /// Uses scaled time. With the default 1 s delay, RespawnEvent fires 1 s after the teleport and
    /// the fade-from-black trigger 1.5 s after.
    /// </summary>
    IEnumerator RespawnRoutine()
    {
        yield return new WaitForSeconds(_respawnDelay);
        RespawnEvent.Invoke();
        yield return new WaitForSeconds(0.5f);
        ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackTrigger.Trigger(true);
    }
}
