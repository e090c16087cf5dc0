/*
 * Third-person follow camera used while the actor's crystal bridge ability has priority. On
 * gaining priority it seeds its smoothing state from the camera's current pitch, yaw and pivot, so
 * the switch does not jump. Each physics step it aims yaw at the actor's facing plus the bridge's
 * turning and derives pitch from the bridge's fall speed. It then smooths both angles and the
 * pivot and writes a complete camera state back to the camera.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class CamBehav_CrystalBridge : CameraBehaviour
{
    [SerializeField] private Vector2 _cameraSensitivity;

    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_Transformation _transformation;
    private Actor_CrystalBridge _crystalBridge;
    
    /// <summary>
    /// Both vectors hold pitch in x and yaw in y as degrees. _targetRotation is where the camera is
    /// heading, and _currentRotation is its smoothed value.
    /// </summary>
    private Vector3 _targetRotation;
    private Vector3 _currentRotation;
    private Vector3 _pivotVelocity;
    private float _yawVelocity;
    private float _pitchVelocity;
    
    private Vector3 _pivotPosition;

    public override CameraPriority GetCameraPriority()
    {
       return CameraPriority.Ability;
    }

    public override void Initialize(Actor parentActor)
    {
        base.Initialize(parentActor);
        _input = parentActor.GetBehaviour<Actor_Input>();
        _movement = parentActor.GetBehaviour<Actor_Movement>();
        _transformation = parentActor.GetBehaviour<Actor_Transformation>();
        _crystalBridge = parentActor.GetBehaviour<Actor_CrystalBridge>();

    }

    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        Actor_Camera.CameraState camState = _camera.currentCameraState;
        
        _pivotPosition = camState.pivotPosition;
        _pivotVelocity = Vector3.zero;
        
        // Pitch is read from the pitch stage and yaw from the yaw stage, and the velocities are
        // zeroed, so smoothing starts from where the previous behaviour left the camera.
        _currentRotation = new Vector3(camState.pitchRotation.eulerAngles.x, camState.yawRotation.eulerAngles.y, 0);
        _targetRotation = _currentRotation;
        _pitchVelocity = 0f;
        _yawVelocity = 0f;

        base.OnGainPriority(previousBehaviour);
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        if (_hasPriority && _camera != null)
        {
            // Set rotation to player facing, this is a weird grey area between auto rotation and influence
            _targetRotation.y = _parentActor.transform.eulerAngles.y;

            // Rotate to look where bridge is
            if (_crystalBridge != null)
            {
                _targetRotation.y += _crystalBridge.turning * Time.fixedDeltaTime;
                // ExtraMath.Map is given the fall speed range 0 to -10 and the pitch range 20 to
                // 50 degrees. Without a bridge behaviour, the pitch target keeps its earlier
                // value.
                _targetRotation.x = ExtraMath.Map(_crystalBridge.fallSpeed, 0f, -10f, 20f, 50f);
            }

            // Clamping to plus or minus 85 keeps the pitch short of straight up or straight down.
            _targetRotation.x = Mathf.Clamp(_targetRotation.x, -85, 85f);
                
            // Dampen on target rotation
            _currentRotation.x = Mathf.SmoothDampAngle(_currentRotation.x, _targetRotation.x, ref _pitchVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);
            _currentRotation.y = Mathf.SmoothDampAngle(_currentRotation.y, _targetRotation.y, ref _yawVelocity, 0.0666f, Mathf.Infinity, Time.fixedDeltaTime);

            // Adjust and smooth camera state
            Actor_Camera.CameraState camState = _camera.currentCameraState;
            
            // The pivot trails the actor with a 0.1 second smoothing time instead of snapping to
            // it.
            _pivotPosition = Vector3.SmoothDamp(_pivotPosition, _parentActor.transform.position, ref _pivotVelocity, 0.1f, Mathf.Infinity, Time.fixedDeltaTime);
            
            camState.pivotPosition = _pivotPosition;
            
            camState.yawPosition = Vector3.up * 1.5f;
            camState.pitchPosition = Vector3.up * 0.5f;
            // These offsets put the pitch stage 2 units above the pivot (1.5 plus 0.5) and the
            // roll stage 5 units behind it.
            camState.rollPosition = new Vector3(0f, 0f, -5f);
            camState.holderPosition = Vector3.zero;

            camState.pivotRotation = Quaternion.identity;
            // Yaw gets a second smoothing pass. Inside a fixed update Time.deltaTime equals the
            // fixed step, so with a 0.02 step the slerp closes 20% of the remaining angle each
            // step.
            camState.yawRotation = Quaternion.Slerp(camState.yawRotation, Quaternion.Euler(0, _currentRotation.y, 0), Time.deltaTime * 10);
            camState.pitchRotation = Quaternion.Euler(_currentRotation.x, 0, 0);
            camState.rollRotation = Quaternion.identity;
            camState.holderRotation = Quaternion.identity;

            camState.raycastBlocking = true;
            camState.raycastBlockingSmoothing = true;

            camState.fieldOfView = 60f;

            _camera.SetCameraState(camState);
        }
    }
}
