/*
 * Free-flying director camera for recording footage, spawned as a single prefab instance beside
 * the first player. While it exists, it hands its yaw rotator to each player's camera and either
 * follows a chosen player or flies freely. Keys control speed, time scale, field of view,
 * level-of-detail and streaming distance, HUD visibility, bloom and exposure. Update reads these
 * keys, and AdjustSpeed sets the current speeds there. FixedUpdate moves and rotates the rig using
 * unscaled time, so the rig keeps moving at its own pace whatever the game's time scale.
 * Destroying the instance restores the players' yaw rotators and a time scale of 1.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PRIDETIX.Common.Utility;
using PRIDETIX.OpenWorld.RegionLoading;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Allows for more camera shots, a directorial tool.
/// This only works on the master scene.
/// </summary>
// Type is referenced in the prefab, so do not remove it.
[SuppressMessage("ReSharper", "UnusedType.Global")]
public class Camera_TrailerTools : MonoBehaviour
{
    [SerializeField] 
    private Camera _camera;
    [SerializeField] 
    private Transform _pivot;
    [SerializeField] 
    private Transform _yawRotator;
    [SerializeField] 
    private Transform _pitchRotator;
    [SerializeField] 
    private Transform _rollRotator;
    [SerializeField] 
    private float _moveSpeed;
    [SerializeField] 
    private float _zoomSpeed;
    [SerializeField]
    private float _cameraSpeed;
    [SerializeField] 
    private float _smoothSpeed;
    [SerializeField] 
    private float _postProsSpeed;
    /// <summary>
    /// _timescales and _timesteps are read with the same index, so _timesteps needs an entry for
    /// each timescale.
    /// </summary>
    [SerializeField] 
    private float[] _timescales;
    [SerializeField] 
    private float[] _timesteps;

    private UnityEngine.Transform _followPlayer;
    private Vector3 _movementPos;

    /// <summary>
    /// Pitch and yaw in degrees are kept in the x and y fields of these quaternions and are only
    /// turned into rotations through Quaternion.Euler.
    /// </summary>
    private Quaternion _currentRot;
    private Quaternion _targetRot;
    protected float _yawVelocity;
    protected float _pitchVelocity;

    /// <summary>
    /// Values from 0 to players.Count - 1 follow that player, and players.Count means free flight.
    /// </summary>
    private int _playerIndex = 0;
    /// <summary>
    /// These are the base speeds scaled by the modifier keys, recomputed every Update by
    /// AdjustSpeed.
    /// </summary>
    private float _curMoveSpeed;
    private float _curZoomSpeed;
    private float _curCamSpeed;
    private int _curTimescale;
    private bool _circling;
    private bool _hudActive = true;
    private bool _yawOverride = false;

    /// <summary>
    /// Reference to the instance of camera tools we are using.
    /// </summary>
    private static GameObject _cameraInstance;

    /// <summary>
    /// Whether the camera is spawned.
    /// </summary>
    public static bool trailerToolsEnabled => _cameraInstance != null;

    /// <summary>
    /// Spawn an instance of trailer tools into the master scene.
    /// </summary>
    public static void SpawnTrailerTools()
    {
        if (!trailerToolsEnabled)
        {
            // The instance spawns 2 units behind and 1 unit above the first player, with that
            // player's rotation. Nothing happens if an instance already exists.
            _cameraInstance = Instantiate(GlobalReferences.instance.trailerToolsPrefab, Actor_Player.players[0].transform.position - Actor_Player.players[0].transform.forward * 2f + Vector3.up, Actor_Player.players[0].transform.rotation);
        }
    }

    /// <summary>
    /// Remove trailer tools from the scene.
    /// </summary>
    public static void RemoveTrailerTools()
    {
        if (trailerToolsEnabled)
        {
            // After Unity destroys the object, the static field compares equal to null, so
            // trailerToolsEnabled turns false and a later spawn is allowed.
            Destroy(_cameraInstance);
        }
    }

    /// <summary>
    /// Start the tools.
    /// </summary>
    private void Start()
    {
        _followPlayer = Actor_Player.players[0].transform;
        // The camera starts by following the first player and takes over each player camera's yaw
        // rotator.
        OverrideYaw(true);
    }
    
    /// <summary>
    /// On destroy, reset stuff.
    /// </summary>
    private void OnDestroy()
    {
        OverrideYaw(false);
        // The time scale goes back to 1 because SetTimescale may have changed it while the tools
        // were active.
        GameTime.AdjustTimeScale(1f);
    }

    /// <summary>
    /// Allow for Rotating the camera.
    /// </summary>
    private void OverrideYaw(bool active)
    {
        foreach (Actor actor in Actor_Player.players)
        {
            if (active)
            {
                if (actor.GetBehaviour<Actor_Camera>() != null)
                {
                    actor.GetBehaviour<Actor_Camera>().OverrideYawRotator(_yawRotator);
                }
            }
            else
            {
                if (actor.GetBehaviour<Actor_Camera>() != null)
                {
                    actor.GetBehaviour<Actor_Camera>().ResetYawRotator();
                }
            }
            // References are reassigned for every player on both paths, including a player without
            // an Actor_Camera.
            actor.AssignActorReferences();
        }
        // This flag is tracked so the O key can flip the override.
        _yawOverride = active;
    }

    /// <summary>
    /// Tick.
    /// </summary>
    private void Update()
    {
        CheckInputToggles();
    }

    /// <summary>
    /// Override camera movement.
    /// </summary>
    private void FixedUpdate()
    {
        MoveCamera();
    }

    /// <summary>
    /// Move the camera.
    /// </summary>
    private void MoveCamera()
    {
        // Rotation
        if (_circling)
        {
            // Circling adds 3 times the camera speed in degrees of yaw each physics step, in place
            // of the mouse; pitch still follows the mouse.
            _targetRot.y += 3f * _curCamSpeed;
        }
        else
        {
            _targetRot.y += Input.GetAxis("Mouse X") * _curCamSpeed;
        }
        _targetRot.x -= Input.GetAxis("Mouse Y") * _curCamSpeed;
        
        // Smoothing uses unscaled fixed time, so its speed does not change with the game time
        // scale.
        _currentRot.x = Mathf.SmoothDampAngle(_currentRot.x, _targetRot.x, ref _pitchVelocity, 0.0666f, Mathf.Infinity, Time.fixedUnscaledDeltaTime);
        _currentRot.y = Mathf.SmoothDampAngle(_currentRot.y, _targetRot.y, ref _yawVelocity, 0.0666f, Mathf.Infinity, Time.fixedUnscaledDeltaTime);
        
        // Movement
        _movementPos += Input.GetKey(KeyCode.E) ? _camera.transform.up * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;
        _movementPos += Input.GetKey(KeyCode.Q) ? -_camera.transform.up * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;
        _movementPos += Input.GetKey(KeyCode.W) ? _camera.transform.forward * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;
        _movementPos += Input.GetKey(KeyCode.S) ? -_camera.transform.forward * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;
        _movementPos += Input.GetKey(KeyCode.A) ? -_camera.transform.right * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;
        _movementPos += Input.GetKey(KeyCode.D) ? _camera.transform.right * _curMoveSpeed * 2f * Time.fixedUnscaledDeltaTime : Vector3.zero;

        // When following, the key offset moves the camera itself and is cleared. The rig then
        // closes a share of its gap to the player each step equal to the fixed step times
        // _smoothSpeed, so 0.02 times 5 closes 10%. In free flight, _movementPos accumulates and
        // is used as the rig's absolute position.
        if (_followPlayer != null)
        {
            _camera.transform.position += _movementPos;
            _movementPos = Vector3.zero;
            transform.position =
                Vector3.MoveTowards(transform.position, _followPlayer.transform.position,
                    Time.fixedUnscaledDeltaTime * Vector3.Distance(transform.position, _followPlayer.transform.position) * _smoothSpeed);
        }
        else
        {
            transform.position = _movementPos;
        }

        // Keep rotator in same place.
        _yawRotator.localRotation = Quaternion.Euler(0, _currentRot.y, 0);
        _pitchRotator.localRotation = Quaternion.Euler(_currentRot.x, 0, 0);
    }

    /// <summary>
    /// Detect key inputs from user to adjust camera if needed.
    /// </summary>
    private void CheckInputToggles()
    {
        ChangeFollowPlayer();
        AdjustSpeed();
        AdjustTime();
        AdjustFOV();
        ToggleHud();
        AdjustClipping();
        AdjustEffects();
    }
    
    
    /// <summary>
    /// Adjust the speed of the camera.
    /// </summary>
    private void AdjustSpeed()
    {
        // Shift multiplies every speed by 5 and takes precedence over Control, which multiplies
        // every speed by 0.2.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            _curMoveSpeed = _moveSpeed * 5f;
            _curZoomSpeed = _zoomSpeed * 5f;
            _curCamSpeed = _cameraSpeed * 5f;
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            _curMoveSpeed = _moveSpeed * 0.2f;
            _curZoomSpeed = _zoomSpeed * 0.2f;
            _curCamSpeed = _cameraSpeed * 0.2f;
        }
        else
        {
            _curMoveSpeed = _moveSpeed;
            _curZoomSpeed = _zoomSpeed;
            _curCamSpeed = _cameraSpeed;    
        }
    }
     
    /// <summary>
    /// Allow for us to change which player the tools are following.
    /// </summary>
    private void ChangeFollowPlayer()
    {
        if (Input.GetKeyUp(KeyCode.F))
        {
            _playerIndex++;
            _movementPos = Vector3.zero;

            // With two players, presses move the index from 0 to 1 (second player), then to 2
            // (free flight), then to 3, which wraps straight back to 0 and the first player.
            if (_playerIndex > Actor_Player.players.Count)
            {
                _playerIndex = 0;
                _followPlayer = Actor_Player.players[_playerIndex].transform;
            }
            else if (_playerIndex == Actor_Player.players.Count)
            {
                // Free flight starts from the last followed player's position, because
                // _movementPos is then used as the absolute position.
                _movementPos = _followPlayer.transform.position;
                _followPlayer = null;
            }
            else
            {
                _followPlayer = Actor_Player.players[_playerIndex].transform;
            }
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            _circling = !_circling;
        }

        if (Input.GetKeyUp(KeyCode.O))
        {
            OverrideYaw(!_yawOverride);
        }
    }

    /// <summary>
    /// Adjust the time in the game.
    /// </summary>
    private void AdjustTime()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SetTimescale(-1);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SetTimescale(1);
        }
    }
    
    /// <summary>
    /// Set the timescale of game and fixed delta time step.
    /// </summary>
    /// <paramref name="direction">Direction of increment.</paramref>
    private void SetTimescale(int direction)
    {
        _curTimescale += direction;
        // The C# remainder keeps the sign, so stepping left from 0 gives -1, which the check below
        // turns into the last index. With four entries, 0 becomes 3 going left and 3 becomes 0
        // going right.
        _curTimescale %= _timescales.Length;

        if (_curTimescale < 0)
        {
            _curTimescale = _timescales.Length - 1;
        }

        GameTime.AdjustTimeScale(_timescales[_curTimescale]);
        // The fixed step is set together with the time scale, from the paired entry.
        Time.fixedDeltaTime = _timesteps[_curTimescale];
    }

    /// <summary>
    /// Adjust the FOV of the camera.
    /// </summary>
    private void AdjustFOV()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Up narrows and Down widens the field of view by the zoom speed in degrees per
            // unscaled second.
            _camera.fieldOfView -= Time.unscaledDeltaTime * _curZoomSpeed;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            _camera.fieldOfView += Time.unscaledDeltaTime * _curZoomSpeed;
        }
    }

    /// <summary>
    /// Adjust the clipping of the camera.
    /// </summary>
    private void AdjustClipping()
    {
        if (Input.GetKey(KeyCode.Equals))
        {
            // While the key is held, the level-of-detail modifier and the first player's
            // RegionAgent radius both change by zoom speed times 10 per second. The modifier uses
            // unscaled frame time and the radius uses the fixed step.
            Quality.SetLodDistanceModifier(Quality.lodDistanceModifier + Time.unscaledDeltaTime * _curZoomSpeed * 10f);
            Actor_Player.players[0].GetComponent<RegionAgent>().AdjustRadius(Time.fixedDeltaTime * _curZoomSpeed * 10f);
        }
        else if (Input.GetKey(KeyCode.Minus))
        {
            Quality.SetLodDistanceModifier(Quality.lodDistanceModifier - Time.unscaledDeltaTime * _curZoomSpeed * 10f);
            Actor_Player.players[0].GetComponent<RegionAgent>().AdjustRadius(Time.fixedDeltaTime * _curZoomSpeed * -10f);
        }
    }
    
    /// <summary>
    /// Adjust HUD toggle.
    /// </summary>
    private void ToggleHud()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            // Each press flips the HUD for every entry in HUD.playerHUDs and switches every
            // player's Actor_Debug behaviour to match.
            _hudActive = !_hudActive;
            
            foreach (KeyValuePair<Actor, HUD> keyValuePair in HUD.playerHUDs)
            {
                keyValuePair.Value.SetActive(_hudActive, true);
            }

            foreach (Actor player in Actor_Player.players)
            {
                player.GetBehaviour<Actor_Debug>().enabled = _hudActive;
            }
        }
    }
    
    /// <summary>
    /// Adjust post processing effects.
    /// </summary>
    private void AdjustEffects()
    {
        // Opposite keys are checked independently, so holding both keys of a pair makes their
        // changes cancel out.
        if (Input.GetKey(KeyCode.LeftBracket))
        {
            AdjustBloom(-_postProsSpeed);
        }
        
        if (Input.GetKey(KeyCode.RightBracket))
        {
            AdjustBloom(_postProsSpeed);
        }
        
        if (Input.GetKey(KeyCode.Semicolon))
        {
            AdjustColor(-_postProsSpeed);
        }
        
        if (Input.GetKey(KeyCode.Quote))
        {
            AdjustColor(_postProsSpeed);
        }
    }

    /// <summary>
    /// Both adjust methods reuse this list for GetActiveVolumes to fill, instead of allocating a
    /// new one per call.
    /// </summary>
    private readonly List<PostProcessVolume> _volumes = new List<PostProcessVolume>();

    /// <summary>
    /// Adjust the bloom effects on the camera.
    /// </summary>
    /// <param name="mult">Direction to affect bloom.</param>
    private void AdjustBloom(float mult)
    {
        // Volumes are gathered for the camera's PostProcessLayer, and only those whose profile has
        // bloom settings are changed.
        PostProcessManager.instance.GetActiveVolumes(_camera.GetComponent<PostProcessLayer>(), _volumes, true, true);

        foreach (PostProcessVolume volume in _volumes)
        {
            if (volume.profile.TryGetSettings(out Bloom bloom))
            {
                // The rate scales with _curMoveSpeed, so Shift and Control also speed up or slow
                // down this change; intensity is kept within 0 to 10.
                bloom.intensity.value += Time.unscaledDeltaTime * mult * _curMoveSpeed;
                bloom.intensity.value = Mathf.Clamp(bloom.intensity.value, 0f, 10f);
            }
        }
    }
    
    /// <summary>
    /// Adjust the color effects on the camera.
    /// </summary>
    /// <param name="mult">Direction to affect color.</param>
    private void AdjustColor(float mult)
    {
        PostProcessManager.instance.GetActiveVolumes(_camera.GetComponent<PostProcessLayer>(), _volumes, true, true);

        foreach (PostProcessVolume volume in _volumes)
        {
            if (volume.profile.TryGetSettings(out ColorGrading color))
            {
                // Post-exposure changes the same way and is kept within -5 to 5.
                color.postExposure.value += Time.unscaledDeltaTime * mult * _curMoveSpeed;
                color.postExposure.value = Mathf.Clamp(color.postExposure.value, -5f, 5f);
            }
        }
    }
}
