/*
 * Runs a jukebox screen on top of the grid menu. It lists the owned records, plays or stops the
 * selected one through FMOD on confirm, and closes on back or pause by running its close triggers.
 * Start binds the first player if there is one, fades in and hides the player HUDs; OnDestroy
 * stops any playing record and shows the HUDs again. Only one record plays at a time, tracked by
 * _currentlyPlayingRecord and _soundInstance, which are set and cleared together.
 */
using UnityEngine;
using TMPro;

using Time = UnityEngine.Time;
using GameObject = UnityEngine.GameObject;
using System.Collections.Generic;

using PRIDETIX.Common.Utility;
using FMODUnity;

using PRIDETIX.Common.Audio;
using PRIDETIX.Common.GameEvents;

public class GridMenu_JukeBox : GridMenu
{
    #region Values

    [SerializeField]
    private GameObject
        _playTextObject,
        _stopTextObject;

    [SerializeField]
    private List<GameEventTrigger> _closeTriggers;

    private Actor_Input _input;

    private RecordData _currentlyPlayingRecord;

    /// <summary>
    /// Guards the close sequence so repeated back or pause presses run it only once.
    /// </summary>
    private bool _closed;

    /// <summary>
    /// FMOD instance of the playing record; only meaningful while _currentlyPlayingRecord is set.
    /// </summary>
    private FMOD.Studio.EventInstance _soundInstance;

    #endregion

    #region Unity

    private void Start()
    {
        // With no players the grid is never initialized, so it has no input and no cells.
        if (Actor_Player.players.Count > 0)
        {
            Initialize(Actor_Player.players[0]);
        }
        ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastTrigger.Trigger();

        // Set HUD Invisible
        foreach (var h in HUD.playerHUDs)
        {
            h.Value.SetActive(false, true);
        }
    }

    public override void Initialize(Actor actor)
    {
        base.Initialize(actor);
        _input = actor.GetBehaviour<Actor_Input>();
    }

    public override void GatherObjectData()
    {
        base.GatherObjectData();

        foreach (var record in Records.ownedRecords)
        {
            // Each owned record becomes one entry with count 1.
            _currentObjects.Add(new GridObject() { objectData = record, count = 1 });
        }
    }

    public void PlayRecord(RecordData recordData)
    {
        // Stopping first keeps a single instance alive; without it, the earlier instance would
        // keep playing once its handle is overwritten.
        if(_currentlyPlayingRecord != null)
        {
            StopRecord(_currentlyPlayingRecord);
        }

        _soundInstance = RuntimeManager.CreateInstance(recordData.fmodEvent);
        _soundInstance.start();
        _currentlyPlayingRecord = recordData;
    }

    public void StopRecord(RecordData recordData)
    {
        // Stops whichever instance is current with a fade-out and releases it. The handle must not
        // be used again until PlayRecord creates a new one.
        _soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _soundInstance.release();
        _currentlyPlayingRecord = null;
    }

    protected override void Update()
    {
        base.Update();

        // Disable Player Input For This Frame
        if(_input != null)
        {
            // Renewed every frame, so character input stays off for as long as the jukebox is open
            // and for five frames after.
            _input.DisableCharacterInputForFrames(5);
        }

        // Update Item Text
        if (_selectedCellIndex < _currentObjects.Count)
        {
            _interactionControls.SetActive(true);
            if(_currentlyPlayingRecord == null)
            {
                _playTextObject.SetActive(true);
                _stopTextObject.SetActive(false);
            }
            else
            {
                _playTextObject.SetActive(false);
                _stopTextObject.SetActive(true);
            }

            var obj = (RecordData)_currentObjects[_selectedCellIndex].objectData;
            if (obj.recordNameTexto == null)
            {
                _itemName.text = obj.recordName;
            }
            else
            {
                _itemName.text = obj.recordNameTexto;
            }

            if (obj.descriptionTexto == null)
            {
                _itemDescription.text = obj.description;
            }
            else
            {
                _itemDescription.text = obj.descriptionTexto;
            }
            _itemIcon.enabled = true;
            _itemIcon.sprite = obj.bigSprite;
        }
        else
        {
            _itemIcon.enabled = false;
            _itemName.text = "";
            _itemDescription.text = "";
            _interactionControls.SetActive(false);
        }

        if (_inputSystem != null)
        {
            if (_selectedCellIndex < _currentObjects.Count && _inputSystem.confirm.onDown)
            {
                // Confirm on the record already playing stops it; confirm on any other record
                // switches to that one.
                if(_currentlyPlayingRecord == (RecordData)_currentObjects[_selectedCellIndex].objectData)
                {
                    StopRecord(_currentlyPlayingRecord);
                }
                else
                {
                    PlayRecord((RecordData)_currentObjects[_selectedCellIndex].objectData);
                }
            }

            if (_inputSystem.back.onDown || _inputSystem.pause.onDown)
            {
                if (!_closed)
                {
                    // The close sequence unloads unused assets, marks the screen closed, runs the
                    // close triggers and keeps menu and character input off for five more frames.
                    Memory.BeginUnloadUnusedAssets();
                    _closed = true;
                    GameEventManager.Execute(_closeTriggers);
                    if (_input != null)
                    {
                        _input.DisableMenuInputForFrames(5);
                        _input.DisableCharacterInputForFrames(5);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Runs however the screen ends, so music stops and the HUDs come back even without the close
    /// sequence.
    /// </summary>
    private void OnDestroy()
    {
        if (_currentlyPlayingRecord != null)
        {
            StopRecord(_currentlyPlayingRecord);
        }

        foreach (var h in HUD.playerHUDs)
        {
            h.Value.SetActive(true, true);
        }
    }

    #endregion
}
