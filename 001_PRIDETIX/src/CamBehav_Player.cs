/*
 * Third-person orbit camera for the controlled actor, built as camera state rather than by moving
 * transforms. Each physics step with priority, GatherTargetRotations turns stick input, a recenter
 * press and the actor's own movement into a target pitch and yaw. Those targets are then smoothed
 * and packed into the Actor_Camera state, together with a trailing pivot, rig offsets eased back
 * to their defaults and a 60 degree FOV. OnGainPriority copies the outgoing state so the handoff
 * starts where the last behaviour left the rig, and Snap replaces that with the default pose when
 * the base class asks for it.
 */
using UnityEngine;

public class CamBehav_Player : CameraBehaviour
{
    /// <summary>
    /// x scales yaw and y scales pitch; stick axis times fixedDeltaTime times this value gives
    /// degrees per second at an axis value of 1.
    /// </summary>
    [SerializeField] private Vector2 _cameraSensitivity;

    protected Actor_Input _input;
    protected Actor_Movement _movement;
    protected Actor_Transformation _transformation;

    /// <summary>
    /// x is pitch, y is yaw and z is kept at 0; the target moves instantly with input, and
    /// _currentRotation chases it.
    /// </summary>
    protected Vector3 _targetRotation;
    protected Vector3 _currentRotation;

    protected Vector3 _pivotVelocity;

    protected float _currentFOV;
    protected float _targetFOV;
    protected float _fovVelocity;

    protected float _yawVelocity;
    protected float _pitchVelocity;

    protected Vector3 _pivotPosition;

    /// <summary>
    /// Seconds since the last manual stick input, counting up to 100; above 2 the camera starts
    /// following the actor's movement.
    /// </summary>
    protected float _timeSinceCameraMove = 0;

    /// <summary>
    /// Seconds since the last recenter, counting up to 10; camera input is ignored until it passes
    /// 0.333.
    /// </summary>
    protected float _postRecenterDelayTimer = 0;

    protected Vector3 _yawRotatorPosition;
    protected Vector3 _pitchRotatorPosition;
    protected Vector3 _rollRotatorPosition;
    protected Vector3 _holderPosition;
    public override CameraPriority GetCameraPriority()
    {
        return CameraPriority.CharacterController;
    }
    public override void Initialize(Actor parentActor)
    {
        base.Initialize(parentActor);

        _input = parentActor.GetBehaviour<Actor_Input>();
        _movement = parentActor.GetBehaviour<Actor_Movement>();
        _transformation = parentActor.GetBehaviour<Actor_Transformation>();

        // Starting at 100 puts the camera in auto-follow from the first step.
        _timeSinceCameraMove = 100;
    }
    protected bool CanUpdateCamera()
    {
        if (_postRecenterDelayTimer < 0.333f)
        {
            return false;
        }
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }
        return true;
    }
    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        // Taking over the current state lets position and rotation continue from the previous
        // behaviour instead of jumping.
        Actor_Camera.CameraState state = _camera.currentCameraState;

        _pivotPosition = state.pivotPosition;
        _yawRotatorPosition = state.yawPosition;
        _pitchRotatorPosition = state.pitchPosition;
        _rollRotatorPosition = state.rollPosition;
        _holderPosition = state.holderPosition;
        _pivotVelocity = Vector3.zero;

        _currentRotation = _camera.camera.transform.eulerAngles;
        // Target yaw adopts the camera's current yaw, so smoothing has nothing to catch up on;
        // target pitch keeps its old value.
        _targetRotation = new Vector3(_targetRotation.x, _currentRotation.y, _targetRotation.z);

        _pitchVelocity = 0;
        _yawVelocity = 0;

        _currentFOV = state.fieldOfView;

        // 10 is already past the 0.333 lockout, so input works immediately after a handoff.
        _postRecenterDelayTimer = 10;

        // Called last because the base may call Snap, which must override the state copied above.
        base.OnGainPriority(previousBehaviour);
    }
    protected override void Snap()
    {
        base.Snap();

        _pivotPosition = _parentActor.transform.position;
        _pivotVelocity = Vector3.zero;

        _targetRotation.y = _parentActor.transform.eulerAngles.y;
        _targetRotation.x = 11;
        
        _targetRotation.z = 0;
        _currentRotation = _targetRotation;

        _pitchVelocity = 0;
        _yawVelocity = 0;

        _currentFOV = 60;
        _targetFOV = 60;

        _yawRotatorPosition = Vector3.up * 1.5f;
        _pitchRotatorPosition = Vector3.up * 0.5f;
        _rollRotatorPosition = new Vector3(0, 0, -5);
        _holderPosition = Vector3.zero;
    }
    protected virtual void GatherTargetRotations()
    {
        if (CanUpdateCamera() && _input != null)
        {
            // Pitch subtracts stick y, so pushing up lowers x; yaw adds stick x.
            _targetRotation.x -= _camera.input.inputSystem_Character.joystickCameraAxis.y * Time.fixedDeltaTime * _cameraSensitivity.y;
            _targetRotation.y += _camera.input.inputSystem_Character.joystickCameraAxis.x * Time.fixedDeltaTime * _cameraSensitivity.x;

            if ( _input.inputSystem_Character.recenterCamera.onDown)
            {
                _targetRotation.y = _parentActor.transform.eulerAngles.y;
                _targetRotation.x = 11;
                // Recenter also forces auto-follow on and restarts the 0.333 s input lockout.
                _timeSinceCameraMove = 100;
                _postRecenterDelayTimer = 0;
            }
            else if (_camera.input.inputSystem_Character.joystickCameraAxis.axis.magnitude > 0.15f)
            {
                _timeSinceCameraMove = 0;
            }
        }

        _timeSinceCameraMove = Mathf.MoveTowards(_timeSinceCameraMove, 100, Time.deltaTime);

        if (_movement != null)
        {
            // Movement is expressed in the yaw rotator's space, so x is sideways speed and z is
            // forward speed relative to the camera, capped at magnitude 10.
            Vector3 actorDirection = (_movement.movementGroup.GetFinalMovement());
            actorDirection = _camera.yawRotator.InverseTransformDirection(actorDirection);
            if (actorDirection.magnitude > 10)
            {
                actorDirection = actorDirection.normalized * 10;
            }
            if (_timeSinceCameraMove > 2) //auto match actor yaw direction if no input
            {
                // time01 ramps from 0 at 2 s without input to 1 at 3 s, fading auto-follow in.
                // Example: x = 4, fixedDeltaTime 0.02 and time01 1 turn the yaw by 4 × 0.02 × 15 =
                // 1.2 degrees per step.
                float time01 = Mathf.Clamp01(PRIDETIX.Common.Utility.ExtraMath.Map(_timeSinceCameraMove, 2, 3, 0, 1));
                _targetRotation.y += actorDirection.x * Time.fixedDeltaTime * 15 * time01;
                // Faster forward or backward movement eases pitch back toward the default 11
                // degrees more quickly.
                _targetRotation.x = Mathf.LerpAngle(_targetRotation.x, 11, Time.deltaTime * 0.25f * Mathf.Abs(actorDirection.z) * time01);
            }
        }

        // Clamped after all other changes, so neither input nor auto-follow can push pitch past 85
        // degrees either way.
        _targetRotation.x = Mathf.Clamp(_targetRotation.x, -85, 85);
    }
    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();
        if (_hasPriority && _camera != null)
        {
            // Advanced before gathering, so the lockout check sees this step's time.
            _postRecenterDelayTimer = Mathf.MoveTowards(_postRecenterDelayTimer, 10, Time.fixedDeltaTime);

            GatherTargetRotations();

            // 0.0666 s smoothing; SmoothDampAngle takes the short way across the 0/360 wrap.
            _currentRotation.x = Mathf.SmoothDampAngle(_currentRotation.x, _targetRotation.x, ref _pitchVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);
            _currentRotation.y = Mathf.SmoothDampAngle(_currentRotation.y, _targetRotation.y, ref _yawVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);

            Actor_Camera.CameraState state = _camera.currentCameraState;

            _pivotPosition = Vector3.SmoothDamp(_pivotPosition, _parentActor.transform.position, ref _pivotVelocity, 0.1f, Mathf.Infinity, Time.fixedDeltaTime);

            // Offsets ease back to the same defaults Snap sets, undoing whatever the previous
            // behaviour left.
            _yawRotatorPosition = Vector3.Lerp(_yawRotatorPosition, Vector3.up * 1.5f, Time.deltaTime * 8);
            _pitchRotatorPosition = Vector3.Lerp(_pitchRotatorPosition, Vector3.up * 0.5f, Time.deltaTime * 8);
            _rollRotatorPosition = Vector3.Lerp(_rollRotatorPosition, new Vector3(0, 0, -5), Time.deltaTime * 8);
            _holderPosition = Vector3.Lerp(_holderPosition, Vector3.zero, Time.deltaTime * 8);

            state.pivotPosition = _pivotPosition;
            state.yawPosition = _yawRotatorPosition;
            state.pitchPosition = _pitchRotatorPosition;
            state.rollPosition = _rollRotatorPosition;
            state.holderPosition = _holderPosition;

            state.pivotRotation = Quaternion.identity;

            // Yaw and pitch go on separate rotators, so pitch is applied inside the yaw-rotated
            // frame.
            state.yawRotation = Quaternion.Euler(0, _currentRotation.y, 0);
            state.pitchRotation = Quaternion.Euler(_currentRotation.x, 0, 0);
            state.rollRotation = Quaternion.identity;
            state.holderRotation = Quaternion.identity;

            // Raycast blocking is always on for this camera.
            state.raycastBlocking = true;
            state.raycastBlockingSmoothing = true;

            _targetFOV = 60;
            _currentFOV = Mathf.SmoothDamp(_currentFOV, _targetFOV, ref _fovVelocity, 0.1f);
            state.fieldOfView = _currentFOV;

            _camera.SetCameraState(state);
        }
    }
}
