/*
 * Keeps the pivot at its placed horizontal position while following the actor's height. Each
 * physics step it sets the yaw rotator's yaw from the horizontal vector between pivot and actor,
 * and CamBehav_Static then blends those poses into the camera state.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class CamBehav_ReversePivot : CamBehav_Static
{
    private Vector3 _pivotPositionVelocity;
    private float _pivotRotationVelocity;
    private float _currentPivotRotation;
    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        // Only height comes from the actor; x and z stay where the pivot already was.
        Vector3 newPivotPosition = _parentActor.transform.position;
        newPivotPosition.x = _pivot.position.x;
        newPivotPosition.z = _pivot.position.z;
        _pivot.position = newPivotPosition;
        
        _pivotPositionVelocity = Vector3.zero;

        // XZ drops height; the stored angle is AngleInDegrees of the pivot-to-actor vector plus
        // 180.
        Vector2 actorDirection = _parentActor.transform.position.XZ() - _pivot.position.XZ();
        _currentPivotRotation = actorDirection.AngleInDegrees() + 180;
        _pivotRotationVelocity = 0;

        base.OnGainPriority(previousBehaviour);
    }
    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();
        if(_parentActor != null)
        {
            Vector2 actorDirection = _parentActor.transform.position.XZ() - _pivot.position.XZ();
            float targetRotation = actorDirection.AngleInDegrees() + 180;
            _currentPivotRotation = Mathf.SmoothDampAngle
            (
                _currentPivotRotation,
                targetRotation,
                ref _pivotRotationVelocity,
                0.05f,
                Mathf.Infinity,
                Time.fixedDeltaTime
            );
       
            Vector3 newPivotPosition = _parentActor.transform.position;
            newPivotPosition.x = _pivot.position.x;
            newPivotPosition.z = _pivot.position.z;
            // Height changes ease in over 0.1 s.
            _pivot.position = Vector3.SmoothDamp
                (
                    _pivot.position,
                    newPivotPosition,
                    ref _pivotPositionVelocity,
                    0.1f,
                    Mathf.Infinity,
                    Time.fixedDeltaTime
                );

            // Keeps the rotator's current x and z angles and replaces only y, unsmoothed, with the
            // angle of the pivot-to-actor vector.
            Vector3 yawRotatorAngle = _yawRotator.rotation.eulerAngles;
            yawRotatorAngle.y = (_parentActor.transform.position.XZ() - _pivot.position.XZ()).AngleInDegrees();
            _yawRotator.rotation = Quaternion.Euler(yawRotatorAngle);
        }
    }
}
