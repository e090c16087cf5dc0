/*
 * Drives a free-roam third-person camera rig for the player and feeds its pose into a CameraSource
 * registered on Actor_Camera2. Each frame the Update pass reads stick and mouse input, auto-steers
 * toward the movement direction after the camera has been idle, and sets target yaw and pitch in
 * _targetRotation. The physics pass then moves the detached rig toward the actor and eases the yaw
 * and pitch transforms toward that target. Pausing stops only the physics-step follow and
 * rotation. A teleport snaps the rig into place and recentres it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Actor_PlayerCamera : ActorBehaviour
{
    //Fields
    [SerializeField] private Transform _yawRotator;
    [SerializeField] private Transform _pitchRotator;
    [SerializeField] private Transform _cameraHolder;
    /// <summary>
    /// Degrees of yaw added per second for each unit of sideways speed while auto-rotating. At the
    /// default 15, drifting sideways at 4 units/s turns the camera about 60 degrees per second.
    /// </summary>
    [SerializeField] private float _yawAutoCorrect = 15.0f;

    //Properties
    [SerializeField] private Vector2 _sensitivity;
    private float _heightOffset;
    private CameraSource _cameraSource;
    /// <summary>
    /// Target pitch in x and target yaw in y, in degrees. The smoothed _current* angles chase these
    /// targets in ApplyRotation.
    /// </summary>
    private Vector2 _targetRotation = Vector2.zero;
    private Actor_Camera2 _camera;
    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_Teleport _teleport;
    private Actor_Transformation _transformation;
    private Actor_Attack _attack;
    private Actor_Player _player;
    private float _yawVelocity , _yawRotatorPitchVelocity , _cameraHolderPitchVelocity;
    private float _currentYaw  , _currentYawRotatorPitch  , _currentCameraHolderPitch;
    private Vector3 _positionVelocity;
    /// <summary>
    /// Seconds since the last camera input, capped at 100 by MoveTowards. Auto-rotation begins
    /// after 2 s.
    /// </summary>
    private float _timeSinceMoveCamera;
    /// <summary>
    /// Seconds since the last recentre. For 0.5 s after a recentre, camera input does not reset
    /// _timeSinceMoveCamera.
    /// </summary>
    private float _timeSinceRecenter;
    private bool _paused;



    //////////////////////
    //// Initialization //
    //////////////////////

    ////////////////////////////////////////////////////////////////
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _camera         = GetBehaviour<Actor_Camera2>();
        _input          = GetBehaviour<Actor_Input>();
        _movement       = GetBehaviour<Actor_Movement>();
        _teleport       = GetBehaviour<Actor_Teleport>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _attack         = GetBehaviour<Actor_Attack>();
        _player         = GetBehaviour<Actor_Player>();

        if (_teleport != null)
        {
            // Subscribes so the rig snaps to the actor after a teleport instead of smoothing
            // across the jump.
            _teleport.teleportEndEvent.AddListener(TeleportReceived);
        }
    }

    ////////////////////////////////////////////////////////////////
    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // Starting at 100 makes auto-rotation fully active from the first frame.
        _timeSinceMoveCamera = 100.0f;
        
        // The rig's local height is read before it is detached. That height becomes the fixed
        // offset above the actor's position that the rig follows.
        _heightOffset = _yawRotator.localPosition.y;
        // Detaching lets FixedUpdateBehaviour trail the actor with smoothing. Because the rig is
        // no longer a child, TerminateBehaviour must destroy it explicitly.
        _yawRotator.parent = null;

        _cameraSource = new CameraSource(CameraPriorityLevel.FreeRoam , _cameraHolder.position , _cameraHolder.rotation , 60.0f , 1.0f , true , "FreeRoam");
        
        if (_camera != null)
        {
            _camera.AddCameraSource(_cameraSource);
        }
    }

    ////////////////////////////////////////////////////////////////
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_yawRotator != null)
        {
            Destroy(_yawRotator.gameObject);
        }
    }



    ////////////////////
    //// Per-Frame /////
    ////////////////////

    ////////////////////////////////////////////////////////////////
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        // Order matters: auto-rotate and input both adjust _targetRotation.
        // UpdateExternalYawSources runs after them so it can overwrite yaw when another camera
        // source leads.
        UpdateDistance();
        UpdateAutoRotate();
        RotateCamera();
        UpdateExternalYawSources();
        UpdateFOV();
    }

    private float _currentDistance;
    private float _distanceVelocity;
    ////////////////////////////////////////////////////////////////
    private void UpdateDistance()
    {
        // Distance is 5 units normally and 7.25 while the player has aggro. SmoothDamp with a 1 s
        // smooth time eases between the two.
        float targetDistance = 5.0f;

        if (_player != null && _player.HasAggro())
        {
            targetDistance = 7.25f;
        }

        // Uses unscaled time, so the zoom keeps moving during slow motion or a zero time scale.
        _currentDistance = Mathf.SmoothDamp(_currentDistance , targetDistance , ref _distanceVelocity , 1.0f , Mathf.Infinity , Time.unscaledDeltaTime);
        _cameraHolder.localPosition = new Vector3(0.0f , 0.0f , -_currentDistance);
    }

    ////////////////////////////////////////////////////////////////
    private void UpdateAutoRotate()
    {
        _timeSinceMoveCamera = Mathf.MoveTowards(_timeSinceMoveCamera , 100.0f , Time.deltaTime);
        _timeSinceRecenter   = Mathf.MoveTowards(_timeSinceRecenter   , 100.0f , Time.deltaTime);

        if (_input != null)
        {
            if (_timeSinceRecenter > 0.5f)
            {
                // Thresholds of 0.1 for the stick and 0.025 for the mouse filter out small drift
                // so it doesn't count as camera use.
                if (_input.inputSystem_Character.joystickCameraAxis.axis.magnitude > 0.1f || _input.inputSystem_Character.mouseCameraAxis.magnitude > 0.025f)
                {
                    _timeSinceMoveCamera = 0.0f;
                }
            }

            if (_input.inputSystem_Character.recenterCamera.onDown)
            {
                RecenterCamera();
            }
        }

        Vector3 velocity = Vector3.zero;

        if (_movement != null)
        {
            velocity = _movement.movementGroup.GetFinalMovement();
        }

        // Converts world velocity into the rig's yaw frame. After this, x is sideways motion
        // relative to the view and z is motion toward or away from it.
        velocity = _yawRotator.InverseTransformDirection(velocity);

        // Caps speed at 10, so fast motion can't spin the camera faster than the cap allows.
        if (velocity.magnitude > 10.0f)
        {
            velocity = velocity.normalized * 10.0f;
        }


        if (_timeSinceMoveCamera > 2.0f)
        {
            // t blends auto-rotation in: Map over 2..3 s onto 0..1, clamped. It is 0 at 2 s idle,
            // 0.5 at 2.5 s and 1 from 3 s onward.
            float t = Mathf.Clamp01(PRIDETIX.Common.Utility.ExtraMath.Map(_timeSinceMoveCamera , 2.0f , 3.0f , 0.0f , 1.0f));
            _targetRotation.y += velocity.x * Time.deltaTime * _yawAutoCorrect * t;
            // Pitch eases toward 11 degrees. The rate scales with forward/back speed, so pitch
            // settles only while the actor moves along the view axis.
            _targetRotation.x = Mathf.LerpAngle(_targetRotation.x , 11.0f , Time.deltaTime * 0.25f * Mathf.Abs(velocity.z) * t);
        }
    }

    ////////////////////////////////////////////////////////////////
    private void RotateCamera()
    {
        if (CanRotate() && _input != null)
        {
            float sensitivityMultiplier = 1.0f;

            if (sensitivityMultiplier <= 4.0f)
            {
                // Map takes the cameraSensitivity setting from the 0..4 range onto 0.2..1.0, so
                // the setting's maximum gives the full _sensitivity values.
                sensitivityMultiplier = PRIDETIX.Common.Utility.ExtraMath.Map(Settings.cameraSensitivity , 0.0f , 4.0f , 0.2f , 1.0f);
            }
            else if (sensitivityMultiplier > 4.0f)
            {
                sensitivityMultiplier = PRIDETIX.Common.Utility.ExtraMath.Map(Settings.cameraSensitivity , 0.0f , 4.0f , 1.0f , 3.0f);
            }

            // Stick input is scaled by deltaTime, which makes it a rate. Mouse input below is
            // added per frame without deltaTime.
            _targetRotation.x -= _input.inputSystem_Character.joystickCameraAxis.y * Time.deltaTime * _sensitivity.y * sensitivityMultiplier;
            _targetRotation.y += _input.inputSystem_Character.joystickCameraAxis.x * Time.deltaTime * _sensitivity.x * sensitivityMultiplier;

            _targetRotation.x -= _input.inputSystem_Character.mouseCameraAxis.y * _sensitivity.y * sensitivityMultiplier;
            _targetRotation.y += _input.inputSystem_Character.mouseCameraAxis.x * _sensitivity.x * sensitivityMultiplier;
        }

        // Pitch is clamped to ±85 degrees even when rotation is blocked, so values set elsewhere
        // stay in range.
        _targetRotation.x = Mathf.Clamp(_targetRotation.x , -85.0f , 85.0f);
    }

    ////////////////////////////////////////////////////////////////
    private void ApplyRotation()
    {
        float yawRotatorPitch = 0.0f;
        if (_targetRotation.x > 0.0f)
        {
            yawRotatorPitch = _targetRotation.x;
        }
        else
        {
            yawRotatorPitch = _targetRotation.x * 0.15f;
        }

        float cameraHolderPitch = 0.0f;
        if (_targetRotation.x > 0.0f)
        {
            cameraHolderPitch = 0.0f;
        }
        else
        {
            cameraHolderPitch = _targetRotation.x * 0.5f;
        }

        float smoothTime = 0.05f;

        // When the time scale is near zero, the smoothed angles hold still. The transforms are
        // still rewritten from them below.
        if (Time.timeScale > 0.0001f)
        {
            _currentYaw             = Mathf.SmoothDampAngle(_currentYaw            , _targetRotation.y , ref _yawVelocity             , smoothTime , Mathf.Infinity , Time.fixedDeltaTime);
            _currentYawRotatorPitch = Mathf.SmoothDampAngle(_currentYawRotatorPitch, yawRotatorPitch    , ref _yawRotatorPitchVelocity , smoothTime , Mathf.Infinity , Time.fixedDeltaTime);
            _currentCameraHolderPitch = Mathf.SmoothDampAngle(_currentCameraHolderPitch, cameraHolderPitch   , ref _cameraHolderPitchVelocity,smoothTime , Mathf.Infinity , Time.fixedDeltaTime);
        }

        _yawRotator.rotation = Quaternion.Euler(0.0f , _currentYaw , 0.0f);
        _pitchRotator.localRotation = Quaternion.Euler(_currentYawRotatorPitch, 0.0f, 0.0f);
        _cameraHolder.localRotation= Quaternion.Euler(_currentCameraHolderPitch, 0.0f, 0.0f);
        
        // Copies the holder's final world pose into the camera source each physics step.
        _cameraSource.position = _cameraHolder.position;
        _cameraSource.rotation = _cameraHolder.rotation;
    }

    ////////////////////////////////////////////////////////////////
    private bool CanRotate()
    {
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        return true;
    }

    ////////////////////////////////////////////////////////////////
    private void UpdateExternalYawSources()
    {
        // If more than one source is registered and this one is not first, yaw is taken from the
        // camera's own yaw rotator. Returning to free roam then continues from the heading that
        // other source left.
        if (_camera != null && _camera.cameraSources.Count > 1 && _camera.cameraSources[0] != _cameraSource)
        {
            _targetRotation.y = _camera.yawRotator.eulerAngles.y;
        }
    }

    ////////////////////////////////////////////////////////////////
    private void UpdateFOV()
    {
        // FOV is reset to 60 each frame, so the narrowing below never accumulates.
        _cameraSource.fov = 60.0f;

        if (_attack != null)
        {
            // Map over 0..0.175 s onto 2.5..0, clamped. Right after a hit lands the FOV is 57.5,
            // and it returns to 60 once 0.175 s have passed.
            float fovIncrease = PRIDETIX.Common.Utility.ExtraMath.Map(_attack.timeSinceAttackLanded , 0.0f , 0.175f , 2.5f , 0.0f);
            fovIncrease = Mathf.Clamp(fovIncrease , 0.0f , 2.5f);

            _cameraSource.fov -= fovIncrease;
        }
    }



    ///////////////////////////
    //// Per-Physics-Frame ////
    ///////////////////////////

    ////////////////////////////////////////////////////////////////
    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        if (!_paused)
        {
            // The rig follows the actor plus _heightOffset with a 0.0666 s smooth time. While
            // paused, both the rig and the camera source stay where they were.
            _yawRotator.position = Vector3.SmoothDamp(_yawRotator.position , this.actor.transform.position + Vector3.up * _heightOffset , ref _positionVelocity , 0.0666f , Mathf.Infinity , Time.fixedDeltaTime);
            _cameraSource.position = _cameraHolder.position;
            ApplyRotation();
        }
    }



    ///////////////////////
    //// Other Methods ////
    ///////////////////////
    
    ////////////////////////////////////////////////////////////////
    private void TeleportReceived()
    {
        _yawRotator.position = this.actor.transform.position + Vector3.up * _heightOffset;
        // Clears the follow velocity so SmoothDamp doesn't carry old momentum past the snapped
        // position.
        _positionVelocity = Vector3.zero;

        _cameraSource.position = _cameraHolder.position;
        RecenterCamera();
    }

    ////////////////////////////////////////////////////////////////
    public void RecenterCamera()
    {
        // Setting 100 makes auto-rotation fully active at once. Zeroing _timeSinceRecenter ignores
        // camera input for the next 0.5 s so a held stick doesn't cancel the recentre.
        _timeSinceMoveCamera = 100.0f;
        _timeSinceRecenter = 0.0f;
        // Yaw faces the actor's heading, and pitch returns to the same 11 degrees that
        // auto-rotation eases toward.
        _targetRotation.y = this.actor.transform.eulerAngles.y;
        _targetRotation.x = 11.0f;
    }

    ////////////////////////////////////////////////////////////////
    public void Pause()
    {
        // Only FixedUpdateBehaviour checks this flag. Input, distance and FOV still update while
        // paused.
        _paused = true;
    }

    ////////////////////////////////////////////////////////////////
    public void Unpause()
    {
        _paused = false;
    }
}
