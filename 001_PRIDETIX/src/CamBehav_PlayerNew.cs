/*
 * Newer player orbit camera that drives the transforms of CamBehav_Static and lets that base class
 * turn them into camera state. UpdateBehaviour reads stick and mouse input each frame into a
 * target yaw and pitch. It also handles recentering, the super-speed FOV and distance, and the
 * auto-follow that turns the camera with the actor's movement after 2 s without input.
 * FixedUpdateBehaviour smooths the rotations and pivot, splits negative pitch between the pitch
 * rotator and the camera holder, and only then calls the base, so the blended state uses the fresh
 * poses. AlignToRotation and ResetCameraRotation let other code set the view.
 */
using UnityEngine;

public class CamBehav_PlayerNew : CamBehav_Static
{
    [SerializeField] private Vector2 _sensitivity;
    /// <summary>
    /// Weights how much of a negative pitch moves from the pitch rotator to the camera holder,
    /// sampled with a 0..1 pitch amount.
    /// </summary>
    [SerializeField] private AnimationCurve _pitchHeightCurve;

    private Vector3 _pivotPosition;
    private Vector3 _pivotVelocity;

    private float _targetYawRotation, _targetPitchRotation;
    private float _currentYawRotation, _currentPitchRotation;
    private float _yawRotationVelocity, _pitchRotationVelocity;

    /// <summary>
    /// Seconds since the last recenter, counting up to 100; camera input is ignored below 0.5.
    /// </summary>
    private float _postRecenterDelayTimer;
    private float _timeSinceCameraMove;


    private Actor_Input _input;
    private Actor_Transformation _transformation;
    private Actor_Movement _movement;
    public override void Initialize(Actor parentActor)
    {
        base.Initialize(parentActor);
        _input = parentActor.GetBehaviour<Actor_Input>();
        _transformation = parentActor.GetBehaviour<Actor_Transformation>();
        _movement = parentActor.GetBehaviour<Actor_Movement>();
    }

    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        // Base runs first; it may call Snap, and the lines below then reset the pivot and
        // rotations regardless.
        base.OnGainPriority(previousBehaviour);
        _pivotPosition = _parentActor.transform.position;
        _pivotVelocity = Vector3.zero;
        // Current set to target with zero velocity, so the camera takes the stored view at once.
        _currentPitchRotation = _targetPitchRotation;
        _currentYawRotation = _targetYawRotation;
        _pitchRotationVelocity = 0;
        _yawRotationVelocity = 0;

        _timeSinceCameraMove = 100;
        // 100 enables auto-follow and skips the recenter lockout.
        _postRecenterDelayTimer = 100;
    }
    protected override void Snap()
    {
        base.Snap();

        _pivotPosition = _parentActor.transform.position;
        _pivotVelocity = Vector3.zero;
        _currentPitchRotation = _targetPitchRotation;
        _currentYawRotation = _targetYawRotation;
        _pitchRotationVelocity = 0;
        _yawRotationVelocity = 0;
        // Ends any smooth transition from the base class, so the rig applies fully on the next
        // step.
        _smoothingTimer = 1;
    }
    /// <summary>
    /// x is pitch and y is yaw; the view jumps there with no smoothing.
    /// </summary>
    public void AlignToRotation(Vector3 rotation)
    {
        _targetPitchRotation = rotation.x;
        _targetYawRotation = rotation.y;

        Snap();
    }
    protected bool CanMoveCamera()
    {
        if (_postRecenterDelayTimer < 0.5f)
        {
            return false;
        }
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }
        return true;
    }
    public override void FixedUpdateBehaviour()
    {
        // Clamped to ±80 degrees each step, before smoothing.
        _targetPitchRotation = Mathf.Clamp(_targetPitchRotation, -80, 80);

        _currentYawRotation = Mathf.SmoothDampAngle(_currentYawRotation, _targetYawRotation, ref _yawRotationVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);
        _currentPitchRotation = Mathf.SmoothDampAngle(_currentPitchRotation, _targetPitchRotation, ref _pitchRotationVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);

        // Pivot trails the actor with 0.1 s smoothing and is written to _pivot for the base class
        // to read.
        _pivotPosition = Vector3.SmoothDamp(_pivotPosition, _parentActor.transform.position, ref _pivotVelocity, 0.1f, Mathf.Infinity, Time.fixedDeltaTime);
        _pivot.position = _pivotPosition;

        //downward rotations drop height of camera
        float normalizedPitch = Mathf.Clamp01(PRIDETIX.Common.Utility.ExtraMath.Map(_currentPitchRotation, 0, -40, 0, 1));

        // yaw starts as the smoothed pitch and ends as the angle given to the pitch rotator.
        float yaw = _currentPitchRotation;

        if (yaw < 0)
        {
            // For negative pitch the rotator keeps between all of it (curve value 0) and a third
            // of it (curve value 1).
            yaw *= Mathf.Lerp(1, 0.333f, _pitchHeightCurve.Evaluate(normalizedPitch));
        }

        float roll = _currentPitchRotation;
        if (yaw < 0)
        {
            // The holder adds between none and a third. Example: pitch -40 with curve value 1
            // gives -13.3 on each, -26.7 in total.
            roll *= Mathf.Lerp(0, 0.333f, _pitchHeightCurve.Evaluate(normalizedPitch));
        }
        else
        {
            // Pitch of zero or above goes entirely to the pitch rotator.
            roll = 0;
        }

        _yawRotator.rotation = Quaternion.Euler(0, _currentYawRotation, 0);
        _pitchRotator.localRotation = Quaternion.Euler(yaw, 0, 0);
        _cameraHolder.localRotation = Quaternion.Euler(roll, 0, 0);

        // Called last so CamBehav_Static blends this step's transform poses into the camera state.
        base.FixedUpdateBehaviour();
    }
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        float autoSpeed = 15;

        // While the actor has Actor_XLR8MovementControl with superSpeedSpeed above 0.5,
        // auto-follow is forced on, FOV eases toward 70 and the camera pulls in to 2.5 behind.
        // Otherwise it returns to 60 and 5 behind at a quarter of that rate.
        if (_parentActor.GetBehaviour<Actor_XLR8MovementControl>() && _parentActor.GetBehaviour<Actor_XLR8MovementControl>().superSpeedSpeed > 0.5f)
        {
            _timeSinceCameraMove = 100;
            _fov = Mathf.Lerp(_fov, 70, Time.deltaTime * 20);
            _rollRotator.localPosition = Vector3.Lerp(_rollRotator.localPosition, new Vector3(0, 0, -2.5f), Time.deltaTime * 20);
        }
        else
        {
            _fov = Mathf.Lerp(_fov, 60, Time.deltaTime * 5);
            _rollRotator.localPosition = Vector3.Lerp(_rollRotator.localPosition, new Vector3(0, 0, -5), Time.deltaTime * 5);
        }

        // Both timers advance by frame time here, not in the physics step.
        _timeSinceCameraMove = Mathf.MoveTowards(_timeSinceCameraMove, 100, Time.deltaTime);

        _postRecenterDelayTimer = Mathf.MoveTowards(_postRecenterDelayTimer, 100, Time.deltaTime);

        if (CanMoveCamera() && _input != null)
        {
            float settingsMultiplier = 1;
            if (settingsMultiplier <= 4)
            {
                // Settings.cameraSensitivity of 0..4 maps to a 0.2..1 multiplier; for example, 2
                // gives 0.6.
                settingsMultiplier = PRIDETIX.Common.Utility.ExtraMath.Map(Settings.cameraSensitivity, 0, 4, 0.2f, 1);
            }
            else if (settingsMultiplier > 4)
            {
                settingsMultiplier = PRIDETIX.Common.Utility.ExtraMath.Map(Settings.cameraSensitivity, 0, 4, 1f, 3);
            }

            _targetYawRotation += _input.inputSystem_Character.joystickCameraAxis.x * Time.deltaTime * _sensitivity.x * settingsMultiplier;
            _targetPitchRotation -= _input.inputSystem_Character.joystickCameraAxis.y * Time.deltaTime * _sensitivity.y * settingsMultiplier;

            // Mouse axis is added without deltaTime, unlike the stick.
            _targetYawRotation += _input.inputSystem_Character.mouseCameraAxis.x * _sensitivity.x * settingsMultiplier;
            _targetPitchRotation -= _input.inputSystem_Character.mouseCameraAxis.y * _sensitivity.y * settingsMultiplier;

            if (_input.inputSystem_Character.recenterCamera.onDown)
            {
                // Smooth recenter: only the targets change, and the 0.5 s lockout starts.
                ResetCameraRotation(true);
            }
            else if (_camera.input.inputSystem_Character.joystickCameraAxis.axis.magnitude > 0.15f || _camera.input.inputSystem_Character.mouseCameraAxis.magnitude > 0.01f)
            {
                _timeSinceCameraMove = 0;
            }
        }

        if (_movement != null)
        {
            // Same auto-follow as the fixed-step camera, but per frame with autoSpeed. Movement is
            // taken in the yaw rotator's frame and capped at magnitude 10; sideways x turns the
            // yaw and forward z eases pitch toward 11 after 2 s idle, at full strength from 3 s.
            Vector3 actorDirection = (_movement.movementGroup.GetFinalMovement());
            actorDirection = _camera.yawRotator.InverseTransformDirection(actorDirection);
            if (actorDirection.magnitude > 10)
            {
                actorDirection = actorDirection.normalized * 10;
            }
            if (_timeSinceCameraMove > 2) //auto match actor yaw direction if no input
            {
                float time01 = Mathf.Clamp01(PRIDETIX.Common.Utility.ExtraMath.Map(_timeSinceCameraMove, 2, 3, 0, 1));
                _targetYawRotation += actorDirection.x * Time.deltaTime * autoSpeed * time01;

                _targetPitchRotation = Mathf.LerpAngle(_targetPitchRotation, 11, Time.deltaTime * 0.25f * Mathf.Abs(actorDirection.z) * time01);
            }
        }
    }
    public void ResetCameraRotation(bool smooth)
    {
        // Yaw matches the actor's facing and pitch goes to the default 11 degrees.
        _targetYawRotation = _parentActor.transform.eulerAngles.y;
        _targetPitchRotation = 11;

        // A non-smooth reset copies the targets into the current values and clears the velocities,
        // so the camera jumps.
        if (smooth == false)
        {
            _currentYawRotation = _targetYawRotation;
            _yawRotationVelocity = 0;

            _currentPitchRotation = _targetPitchRotation;
            _pitchRotationVelocity = 0;
        }

        // Either way auto-follow turns on and input is locked for 0.5 s.
        _timeSinceCameraMove = 100;
        _postRecenterDelayTimer = 0;
    }
}
