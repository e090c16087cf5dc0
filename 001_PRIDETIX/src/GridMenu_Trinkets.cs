/*
 * Trinket viewer menu: GatherObjectData lists each owned trinket with a count of 1, and
 * highlighting a cell loads that trinket's mesh under a spawn point. Each Update turns pan input
 * into smoothed yaw and pitch for the mesh and refreshes the name and description. Start binds the
 * menu to the first player, fades in, hides player HUDs, and listens for quit-to-menu, which runs
 * the close triggers. OnDestroy shows the HUDs again. Back or pause runs the close triggers once
 * and blocks input for a few frames.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class GridMenu_Trinkets : GridMenu
{
    [SerializeField]
    private Transform _meshSpawnPoint;

    [SerializeField]
    private float _rotationSpeed;

    [SerializeField]
    private List<GameEventTrigger> _closeTriggers;

    private Actor_Input _input;

    /// <summary>
    /// The current angles are applied to the spawn point, the target angles follow pan input, and
    /// the velocity fields carry SmoothDampAngle state between frames.
    /// </summary>
    private float _currentYaw;

    private float _currentPitch;

    private float _targetYaw;

    private float _targetPitch;

    private float _yawVelocity;

    private float _pitchVelocity;

    private bool _closed;

    private void Start()
    {
        if (Actor_Player.players.Count > 0)
            Initialize(Actor_Player.players[0]);

        ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastTrigger.Trigger();

        foreach (KeyValuePair<Actor, HUD> hud in HUD.playerHUDs)
            hud.Value.SetActive(false);

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private void QuitReceived()
    {
        GameEventManager.Execute(_closeTriggers);
    }

    private void OnDestroy()
    {
        foreach (KeyValuePair<Actor, HUD> hud in HUD.playerHUDs)
            hud.Value.SetActive(true);
    }

    public override void Initialize(Actor actor)
    {
        base.Initialize(actor);
        _input = actor.GetBehaviour<Actor_Input>();
    }

    private void ClearMesh()
    {
        // Destroying every child of the spawn point removes the previously shown trinket, whether
        // a new one is loaded next or an empty cell is selected.
        foreach (Transform child in _meshSpawnPoint)
            Destroy(child.gameObject);
    }

    private void LoadMesh(TrinketData trinketData)
    {
        ClearMesh();

        // Each new trinket starts at yaw -30 and pitch -15 and eases toward pitch -30. Velocities
        // are zeroed so motion from the previous trinket does not carry over.
        _currentYaw = -30f;
        _currentPitch = -15f;
        _targetYaw = -30f;
        _targetPitch = -30f;
        _yawVelocity = 0f;
        _pitchVelocity = 0f;
        _meshSpawnPoint.transform.rotation = Quaternion.identity;

        GameObject newTrinket = Instantiate(trinketData.meshPrefab, _meshSpawnPoint);
        // The local transform is reset so the prefab sits exactly at the spawn point, and the
        // layer is set to "GameMenu" on the whole hierarchy.
        newTrinket.transform.localScale = Vector3.one;
        newTrinket.transform.localPosition = Vector3.zero;
        newTrinket.transform.localRotation = Quaternion.identity;
        newTrinket.SetLayerRecursively("GameMenu");
    }

    protected override void Update()
    {
        base.Update();

        if (_input != null)
            _input.DisableCharacterInputForFrames(5);

        if (_inputSystem != null)
        {
            // Unscaled time makes rotation speed ignore Time.timeScale. Example: a panAxis.x of 1
            // at a speed of 90 over 0.02 s lowers the target yaw by 1.8 degrees.
            _targetYaw -= _inputSystem.panAxis.x * _rotationSpeed * Time.unscaledDeltaTime;
            _targetPitch += _inputSystem.panAxis.y * _rotationSpeed * Time.unscaledDeltaTime;
        }

        // Only pitch is limited, to between -85 and 85 degrees, so the model never turns fully
        // upright or upside down. Yaw can grow without bound.
        _targetPitch = Mathf.Clamp(_targetPitch, -85, 85);

        // SmoothDampAngle, with a 0.1 s smooth time and no speed cap, eases the shown angles
        // toward the targets and takes the short way around 360 degrees.
        _currentYaw = Mathf.SmoothDampAngle(_currentYaw, _targetYaw, ref _yawVelocity, 0.1f, Mathf.Infinity, Time.unscaledDeltaTime);
        _currentPitch = Mathf.SmoothDampAngle(_currentPitch, _targetPitch, ref _pitchVelocity, 0.1f, Mathf.Infinity, Time.unscaledDeltaTime);

        // Yaw is set about world Y first, then Rotate applies pitch in local space, so the tilt
        // happens around the already yawed X axis.
        _meshSpawnPoint.rotation = Quaternion.Euler(0, _currentYaw, 0);
        _meshSpawnPoint.Rotate(_currentPitch, 0, 0);

        if (_selectedCellIndex < _currentObjects.Count)
        {
            TrinketData data = (TrinketData)_currentObjects[_selectedCellIndex].objectData;
            _interactionControls.SetActive(true);

            if (data.trinketNameTexto == null)
                _itemName.text = data.trinketName;
            else _itemName.text = data.trinketNameTexto;

            if (data.descriptionTexto == null)
                _itemDescription.text = data.description;
            else _itemDescription.text = data.descriptionTexto;
        }
        else
        {
            _interactionControls.SetActive(false);

            _itemName.text = "";
            _itemDescription.text = "";
        }

        if (_inputSystem != null)
        {
            if (_inputSystem.back.onDown || _inputSystem.pause.onDown)
            {
                if (!_closed)
                {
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

    protected override void HighlightCell(GridMenuCell cell)
    {
        base.HighlightCell(cell);

        // The cell's position in _cellObjects indexes _currentObjects. Cells past the object count
        // are empty and clear the mesh.
        int cellIndex = _cellObjects.IndexOf(cell);

        if (cellIndex < _currentObjects.Count)
            LoadMesh((TrinketData)_currentObjects[cellIndex].objectData);
        else ClearMesh();
    }

    public override void GatherObjectData()
    {
        base.GatherObjectData();

        foreach (TrinketData trinket in Trinkets.ownedTrinkets)
        {
            _currentObjects.Add(new GridObject
            {
                objectData = trinket,
                count = 1
            });
        }
    }
}
