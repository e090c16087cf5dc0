/*
 * Blends the camera from the state it had at handoff to the poses of five serialized rig
 * transforms, and passes the result to Actor_Camera each physics step. When _smoothTransition is
 * set, OnGainPriority stores the outgoing state and restarts the blend; otherwise the blend starts
 * finished. Subclasses move _pivot and the rotators, and this class reads the pivot in world space
 * and the others in local space.
 */
using UnityEngine;

public class CamBehav_Static : CameraBehaviour
{
    [SerializeField] protected CameraPriority _priority = CameraPriority.TriggerZone;

    [SerializeField] protected bool _smoothTransition;
    [SerializeField] protected float _fov = 60;
    [SerializeField] private float _transitionTime = 1;
    [SerializeField] private AnimationCurve _transitionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private bool _raycastBlocking;

    [SerializeField] protected Transform _pivot;
    [SerializeField] protected Transform _yawRotator;
    [SerializeField] protected Transform _pitchRotator;
    [SerializeField] protected Transform _rollRotator;
    [SerializeField] protected Transform _cameraHolder;

    /// <summary>
    /// Blend progress from 0 (stored start state) to 1 (rig transforms only).
    /// </summary>
    protected float _smoothingTimer;

    protected float _startingFov;

    protected Vector3 _startingPivotPosition;
    protected Vector3 _startingYawPosition;
    protected Vector3 _startingPitchPosition;
    protected Vector3 _startingRollPosition;
    protected Vector3 _startingHolderPosition;

    protected Quaternion _startingPivotRotation;
    protected Quaternion _startingYawRotation;
    protected Quaternion _startingPitchRotation;
    protected Quaternion _startingRollRotation;
    protected Quaternion _startingHolderRotation;
    public override CameraPriority GetCameraPriority()
    {
        return _priority;
    }
    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        // Starting values are captured only for a smooth transition.
        if (_smoothTransition)
        {
            Actor_Camera.CameraState state = _camera.currentCameraState;

            _startingFov = state.fieldOfView;

            _startingPivotPosition = state.pivotPosition;
            _startingYawPosition = state.yawPosition;
            _startingPitchPosition = state.pitchPosition;
            _startingRollPosition = state.rollPosition;
            _startingHolderPosition = state.holderPosition;

            _startingPivotRotation = state.pivotRotation;
            _startingYawRotation = state.yawRotation;
            _startingPitchRotation = state.pitchRotation;
            _startingRollRotation = state.rollRotation;
            _startingHolderRotation = state.holderRotation;

            _smoothingTimer = 0;
        }
        else
        {
            // At 1 the default curve gives 1, so only the rig transforms count.
            _smoothingTimer = 1;
        }

        base.OnGainPriority(previousBehaviour);
    }
    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();
        // The state is rebuilt and sent each step whether or not this behaviour has priority; only
        // the progress waits for it.
        Actor_Camera.CameraState state = _camera.currentCameraState;

        if (_hasPriority)
        {
            // Advances by fixedDeltaTime / _transitionTime; for example, 1 s at 0.02 s steps takes
            // 50 steps.
            _smoothingTimer = Mathf.MoveTowards(_smoothingTimer, 1, Time.fixedDeltaTime / _transitionTime);
        }

        // The curve shapes the blend; the default ease-in-out gives 0.5 at 0.5 but moves slowly
        // near both ends.
        float time01 = _transitionCurve.Evaluate(_smoothingTimer);

        state.pivotPosition = Vector3.Lerp(_startingPivotPosition, _pivot.position, time01);
        state.yawPosition = Vector3.Lerp(_startingYawPosition, _yawRotator.localPosition, time01);
        state.pitchPosition = Vector3.Lerp(_startingPitchPosition, _pitchRotator.localPosition, time01);
        state.rollPosition = Vector3.Lerp(_startingRollPosition, _rollRotator.localPosition, time01);
        state.holderPosition = Vector3.Lerp(_startingHolderPosition, _cameraHolder.localPosition, time01);

        // Slerp keeps each rotation on the shortest arc between start and rig.
        state.pivotRotation = Quaternion.Slerp(_startingPivotRotation, _pivot.rotation, time01);
        state.yawRotation = Quaternion.Slerp(_startingYawRotation, _yawRotator.localRotation, time01);
        state.pitchRotation = Quaternion.Slerp(_startingPitchRotation, _pitchRotator.localRotation, time01);
        state.rollRotation = Quaternion.Slerp(_startingRollRotation, _rollRotator.localRotation, time01);
        state.holderRotation = Quaternion.Slerp(_startingHolderRotation, _cameraHolder.localRotation, time01);

        state.fieldOfView = Mathf.Lerp(_startingFov, _fov, time01);

        // One flag sets both blocking and its smoothing.
        state.raycastBlocking = _raycastBlocking;
        state.raycastBlockingSmoothing = _raycastBlocking;

        _camera.SetCameraState(state);
    }
}
