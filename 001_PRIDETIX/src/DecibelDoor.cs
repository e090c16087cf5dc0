/*
 * Overworld door into the Lord Decibel puzzle. Each frame Update shows the completed or the
 * incomplete door model, depending on whether Decibel reports this door's id as complete, and
 * gives the incomplete model the animator for _difficulty. Interacting either runs the in-mission
 * popup events, or fires a scene change to "LordDecibel", spawns the puzzle prefab and stores the
 * door's id and zone in static fields. DecibelPuzzle.FinishPuzzle reads those fields when its own
 * door data is null.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DecibelDoor : Interactable
{
    /// <summary>
    /// These fields are static, so only the most recently entered door's id and zone are kept;
    /// DecibelPuzzle.FinishPuzzle reads them.
    /// </summary>
    public static string currentID { get; private set; }
    public static MissionData.MissionZone currentZone { get; private set; }

    [SerializeField] private bool               _canInteractInMission;
    [SerializeField] private string             _uniqueID;
    [SerializeField] private DecibelDoorData    _decibelDoorData;
    [SerializeField] private MissionData.MissionZone _zone;
    [SerializeField] private GameObject         _puzzlePrefab;
    [SerializeField] private PositionData       _puzzleStartPosition;
    [SerializeField] private GameObject         _completedDoor;
    [SerializeField] private GameObject         _incompleteDoor;
    [SerializeField] private Animator           _spriteAnimator;
    [SerializeField] private RuntimeAnimatorController[] _difficultyAnimators;
    [SerializeField] private List<GameEventTrigger> _inMissionPopup;

    [SerializeField] private Difficulty _difficulty;

    public DecibelDoorData decibelDoorData { get { return _decibelDoorData; } }
    /// <summary>
    /// Falls back to the serialized _uniqueID only when no DecibelDoorData asset is assigned;
    /// otherwise the asset's id is used.
    /// </summary>
    public string uniqueID { get { return _decibelDoorData == null ? _uniqueID : _decibelDoorData.id; } }

    private void Update()
    {
        if (Decibel.IsDoorComplete(uniqueID))
        {
            _completedDoor.SetActive(true);
            _incompleteDoor.SetActive(false);
        }
        else
        {
            _completedDoor.SetActive(false);
            _incompleteDoor.SetActive(true);
            // Enum values convert to the indices Easy 0, Medium 1 and Hard 2, so a Hard door needs
            // at least three controllers in _difficultyAnimators.
            _spriteAnimator.runtimeAnimatorController = _difficultyAnimators[System.Convert.ToInt32(_difficulty)];
        }
    }

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        // During a mission the door refuses entry unless _canInteractInMission is set; the popup
        // events run instead and nothing else happens.
        if (!_canInteractInMission && Missions.InMission())
        {
            GameEventManager.Execute(_inMissionPopup);
            return;
        }

        // Prepare a game event to send the player to the puzzle
        GameEventTrigger trigger = new GameEventTrigger() { gameEventData = GlobalReferences.instance.changeSceneEvent };
        trigger.strings = new List<GameEventTrigger.StringIDPair>() { new GameEventTrigger.StringIDPair() { id = "SceneName", value = "LordDecibel" } };
        trigger.objects = new List<GameEventTrigger.ObjectIDPair>() { new GameEventTrigger.ObjectIDPair() { id = "NewPosition", value = _puzzleStartPosition } };

        // Prepare this event so that when the player arrives doesn't immediately teleport back
        GameEventManager.Invoke(GlobalReferences.instance.decibelStartEvent);

        // Trigger this event! 
        trigger.Trigger();

        GameObject decibelPuzzle = Instantiate(_puzzlePrefab, new Vector3(-50, 0, -50), Quaternion.identity);

        // Stores the uniqueID property, so FinishPuzzle records the same id the door checks.
        currentID = uniqueID;
        currentZone = _zone;
    }

    [ContextMenu("Update World Position")]
    private void UpdateWorldPosition()
    {
    }

    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }
}
