/*
 * Runs a checkpoint race in order, with three additions: event triggers tied to specific
 * checkpoint indices, a list of win triggers, and two optional hints about the checkpoint after
 * the active one. Start gathers the checkpoints from the parent in hierarchy order, subscribes
 * each one, then calls ResetRace to activate index 0. Each reached notification advances the index
 * and activates the new checkpoint. It then re-applies the preview and arrow hints and fires the
 * triggers for that index. Past the last checkpoint, every win trigger fires.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using XboxCtrlrInput;

public class Mission_EventsCheckpointRace : MonoBehaviour {

    #region Variables

    /// <summary>
    /// Pairs a checkpoint index with a trigger that fires when that checkpoint becomes the active
    /// one.
    /// </summary>
    [System.Serializable]
    private struct CheckPointTrigger
    {
        public int triggerIndex;
        public GameEventTrigger trigger;
    }


    [SerializeField] private List<GameEventTrigger> _winEvents;
    [SerializeField] private List<CheckPointTrigger> _checkPointReachedEvents;
    [SerializeField] private Transform _checkpointsParent;
    [SerializeField] private bool _previewNext;
    [SerializeField] private bool _pointNext;

    private List<TriggerObject_EventRaceCheckpoint> _checkpoints = new List<TriggerObject_EventRaceCheckpoint>();
    private int _currentIndex;

    #endregion Variables

    #region UnityMethods

    private void Start () {
        _checkpoints = new List<TriggerObject_EventRaceCheckpoint>(_checkpointsParent.GetComponentsInChildren<TriggerObject_EventRaceCheckpoint>());

        foreach (TriggerObject_EventRaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.checkpointReachedEvent.AddListener(CheckpointReachedReceived);
        }

        ResetRace();
    }
    #endregion UnityMethods

    #region Methods

    public void ResetRace () {
        foreach (TriggerObject_EventRaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.DeactivateCheckpoint();
            checkpoint.ForceReset();
        }
        
        _currentIndex = 0;
        // The hints are applied after activation so the preview and the arrow refer to the
        // checkpoint that is now current.
        _checkpoints[_currentIndex].ActivateCheckpoint();
        PreviewNextCheckpoint();
        PointAtNextCheckpoint();
    }

    private void CheckpointReachedReceived () {
        _checkpoints[_currentIndex].DeactivateCheckpoint();
        _currentIndex++;
        if (_currentIndex < _checkpoints.Count)
        {
            _checkpoints[_currentIndex].ActivateCheckpoint();
            PreviewNextCheckpoint();
            PointAtNextCheckpoint();

            // Every entry whose index matches fires, so duplicate indices fire several triggers.
            // An entry for index 0 never fires, because this check runs only after the index
            // advances.
            foreach (CheckPointTrigger eventTrigger in _checkPointReachedEvents)
            {
                if (_currentIndex == eventTrigger.triggerIndex)
                {
                    eventTrigger.trigger.Trigger();
                }
            }
        }
        else
        {
            // Past the last checkpoint, all win triggers fire in list order.
            foreach (GameEventTrigger trigger in _winEvents)
            {
                trigger.Trigger();

            }
        }
    }

    private void PreviewNextCheckpoint () {
        // The lookahead stays in range. With 4 checkpoints and current index 3, 4 < 4 is false, so
        // nothing is readied.
        if (_previewNext && _currentIndex + 1 < _checkpoints.Count)
        {
            _checkpoints[_currentIndex + 1].ReadyNextCheckpoint();
        }
    }

    private void PointAtNextCheckpoint () {
        if (_pointNext && _currentIndex + 1 < _checkpoints.Count)
        {
            // The arrow belongs to the active checkpoint and is aimed at the next checkpoint's
            // transform.
            _checkpoints[_currentIndex].PointArrowTowardsCheckpoint(_checkpoints[_currentIndex + 1].gameObject.transform);
        }
    }

    #endregion Methods
}
