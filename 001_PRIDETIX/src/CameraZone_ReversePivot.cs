/*
 * Holds the camera at a fixed point and turns it to follow the actor. Its yaw comes from the XZ
 * direction from the camera point to the actor, and its pitch from the point's own x rotation.
 * Rotation is eased while position snaps.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class CameraZone_ReversePivot : CameraZone
{
    [SerializeField]
    private Transform _cameraPosition;

    protected override void UpdateController(CameraZoneController cameraZoneController)
    {
        base.UpdateController(cameraZoneController);
        cameraZoneController.cameraSource.position = _cameraPosition.position;
        float num = (cameraZoneController.controller.transform.position.XZ() - _cameraPosition.position.XZ()).AngleInDegrees();
        cameraZoneController.cameraSource.rotation = Quaternion.Slerp(a: cameraZoneController.cameraSource.rotation, b: Quaternion.Euler(_cameraPosition.eulerAngles.x, num, 0f), t: Time.fixedDeltaTime * 10f);
    }
}
