/*
 * Keeps the camera at the same offset from the actor that _referencePosition has from
 * _referencePlayer, and eases its rotation toward _referencePosition's rotation. With the
 * reference player at (0,0,0) and the reference camera at (0,3,-5), the camera target sits 3 up
 * and 5 back from the actor.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class CameraZone_PositionFollow : CameraZone
{
    [SerializeField]
    private Transform _referencePlayer;
    [SerializeField]
    private Transform _referencePosition;

    protected override void UpdateController(CameraZoneController cameraZoneController)
    {
        base.UpdateController(cameraZoneController);
        cameraZoneController.cameraSource.position = Vector3.Lerp(cameraZoneController.cameraSource.position, cameraZoneController.controller.transform.position + (_referencePosition.position - _referencePlayer.position), Time.fixedDeltaTime * 10f);
        cameraZoneController.cameraSource.rotation = Quaternion.Slerp(cameraZoneController.cameraSource.rotation, _referencePosition.rotation, Time.fixedDeltaTime * 10f);
    }
}
