/*
 * Runs a checkpoint race in order. Start collects the checkpoints under a parent and points each
 * one's reached event at a single handler. Only the checkpoint at the current index is active.
 * Each reached notification deactivates that checkpoint and activates the next, and passing the
 * last one fires the win event. ResetRace puts the race back at the first checkpoint.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

public class Mission_CheckpointRace : MonoBehaviour {

    #region Variables

    [SerializeField] private GameEventTrigger _winEvent;
    [SerializeField] private Transform _checkpointsParent;
    
    private List<TriggerObject_RaceCheckpoint> _checkpoints = new List<TriggerObject_RaceCheckpoint>();
    private int _currentIndex;

    #endregion Variables

    #region UnityMethods

    private void Start () {
        // GetComponentsInChildren returns components in depth-first hierarchy order, and that
        // order becomes the race order.
        _checkpoints = new List<TriggerObject_RaceCheckpoint>(_checkpointsParent.GetComponentsInChildren<TriggerObject_RaceCheckpoint>());

        foreach (TriggerObject_RaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.checkpointReachedEvent.AddListener(CheckpointReachedReceived);
        }

        ResetRace();
    }
    #endregion UnityMethods

    #region Methods

    public void ResetRace () {
        foreach (TriggerObject_RaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.DeactivateCheckpoint();
            checkpoint.ForceReset();
        }
        
        _currentIndex = 0;
        // Requires at least one checkpoint; with an empty parent this index is out of range.
        _checkpoints[_currentIndex].ActivateCheckpoint();
    }

    private void CheckpointReachedReceived () {
        _checkpoints[_currentIndex].DeactivateCheckpoint();
        // Example with 3 checkpoints: reaching index 2 moves the index to 3, which fails the bound
        // check and fires the win event.
        _currentIndex++;
        if (_currentIndex < _checkpoints.Count)
        {
            _checkpoints[_currentIndex].ActivateCheckpoint();
        }
        else
        {
            _winEvent.Trigger();
        }
    }

    #endregion Methods
}
