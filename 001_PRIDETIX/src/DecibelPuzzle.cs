/*
 * Drives the Lord Decibel puzzle. Start stores the instance in the static current, sets the
 * LordDecibel.InPuzzle custom value, leaves multiplayer if it was on, and moves the object into
 * the LordDecibel scene once that scene has loaded. Update runs a beat clock, and the speakers,
 * tiles, lights and ring spawners subscribe to its beatEvent. FinishPuzzle records the door as
 * complete; then it, like AbandonPuzzle, sends the player back to the Overworld at _doorPosition.
 * OnDestroy restarts multiplayer if it was on and clears current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DecibelPuzzle : MonoBehaviour
{
    public static DecibelPuzzle current { get; private set; }
    public static bool inPuzzle { get { return current != null; } }
    public IntEvent beatEvent { get; private set; } = new IntEvent();
    public Transform resetPoint { get { return _resetPoint; } }

    [SerializeField] private PositionData   _doorPosition;
    [SerializeField] private Transform      _resetPoint;
    [SerializeField] private float          _bpm                = 220;
    [SerializeField] private DecibelDoorData _decibelDoorData;

    /// <summary>
    /// Beat numbers go 1, 2, … 1023 and then wrap to 0, so the first beat broadcast is 1, not 0.
    /// </summary>
    private int                             _maxBeats           = 1024;

    /// <summary>
    /// At the default 220 bpm a beat lasts 60 / 220, about 0.273 seconds.
    /// </summary>
    public float beatLength { get { return 60 / _bpm; } }

    private float   _beatTimer;
    private int     _currentBeat;
    private bool    _multiplayer;

    private void Start()
    {
        current = this;
        CustomValues.SetCustomValue("LordDecibel.InPuzzle", 1);
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
        StartCoroutine(MoveToSceneRoutine());

        if (Multiplayer.multiplayer)
        {
            _multiplayer = true;
            Multiplayer.EndMultiplayer();
        }
    }

    private IEnumerator MoveToSceneRoutine()
    {
        yield return 0f;
        // MoveGameObjectToScene needs the target scene to be loaded, so the move waits for it,
        // with a frame of slack on either side.
        yield return new WaitUntil(() => SceneManager.GetSceneByName("LordDecibel").isLoaded);
        yield return 0f;
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetSceneByName("LordDecibel"));
    }

    private void OnDestroy()
    {
        if (_multiplayer)
        {
            Multiplayer.BeginMultiplayer();
        }

        current = null;
    }

    private void Update()
    {
        _beatTimer += Time.deltaTime;

        if (_beatTimer >= beatLength)
        {
            // Subtracting keeps the leftover time, so the beats do not drift; at most one beat
            // fires per frame, even after a long frame.
            _beatTimer -= beatLength;
            _currentBeat++;

            if (_currentBeat >= _maxBeats)
            {
                _currentBeat = 0;
            }

            beatEvent.Invoke(_currentBeat);
        }
    }

    public void AbandonPuzzle()
    {
        LeavePuzzle();
    }

    public void FinishPuzzle()
    {
        if (_decibelDoorData == null)
        {
            Decibel.CompleteDoor(DecibelDoor.currentID, DecibelDoor.currentZone);
        }
        else
        {
            Decibel.CompleteDoor(_decibelDoorData.id, _decibelDoorData.zone);

            PointsOfInterest.AddOrUpdatePOI(_decibelDoorData);

            PointsOfInterest.SavePointsOfInterest();
        }

        LeavePuzzle();
    }

    private void LeavePuzzle()
    {
        CustomValues.SetCustomValue("LordDecibel.InPuzzle", 0);

        // Prepare a game event to send the player back to the overworld
        GameEventTrigger trigger = new GameEventTrigger() { gameEventData = GlobalReferences.instance.changeSceneEvent };
        trigger.strings.Add(new GameEventTrigger.StringIDPair() { id = "SceneName", value = "Overworld" });
        trigger.objects.Add(new GameEventTrigger.ObjectIDPair() { id = "NewPosition", value = _doorPosition });

        // Trigger this event! 
        trigger.Trigger();
    }

    private void QuitReceived()
    {
        CustomValues.SetCustomValue("LordDecibel.InPuzzle", 0);
        current = null;
    }
}
