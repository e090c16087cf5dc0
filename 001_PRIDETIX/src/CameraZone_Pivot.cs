/*
 * Places the camera on the line from a pivot through the actor, beyond the actor by a distance
 * offset and above it by a height offset. It turns the camera to face back toward the pivot at a
 * fixed pitch.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class CameraZone_Pivot : CameraZone
{
    [SerializeField]
    private Transform _pivot;
    [SerializeField]
    private float _pitchAngle;
    [SerializeField]
    private float _heightOffset;
    [SerializeField]
    private float _distanceOffset;

    protected override void UpdateController(CameraZoneController cameraZoneController)
    {
        base.UpdateController(cameraZoneController);
        Vector2 controllerPositionXZ = cameraZoneController.controller.transform.position.XZ();
        Vector2 pivotPositionXZ = _pivot.position.XZ();
        Vector2 position = controllerPositionXZ - pivotPositionXZ;
        // Half a turn away from the pivot-to-actor direction, so the camera looks back toward the
        // pivot.
        float num = position.AngleInDegrees() + 180f;
        cameraZoneController.cameraSource.rotation = Quaternion.Slerp(a: cameraZoneController.cameraSource.rotation, b: Quaternion.Euler(_pitchAngle, num, 0f), t: Time.fixedDeltaTime * 10f);
        Vector3 positionFinal = _pivot.position;
        positionFinal.y = cameraZoneController.controller.transform.position.y;
        positionFinal.y += _heightOffset;
        positionFinal.x += position.x;
        positionFinal.z += position.y;
        // With the pivot at XZ (0,0), the actor at (3,4) and a distance offset of 5, the
        // normalized offset (0.6,0.8) puts the camera at (6,8). When the actor stands on the
        // pivot, the offset normalizes to zero and no distance is added.
        position = position.normalized;
        positionFinal.x += position.x * _distanceOffset;
        positionFinal.z += position.y * _distanceOffset;
        // t = fixedDeltaTime × 10, so with a 0.02 s step each physics step closes 20% of the
        // remaining gap in both position and rotation.
        cameraZoneController.cameraSource.position = Vector3.Lerp(cameraZoneController.cameraSource.position, positionFinal, Time.fixedDeltaTime * 10f);
    }
}
