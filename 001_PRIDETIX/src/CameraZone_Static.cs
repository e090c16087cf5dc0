/*
 * Pins the camera to a fixed transform's position and rotation every fixed step with no smoothing;
 * only the source's weight blends it in and out.
 */
using UnityEngine;

public class CameraZone_Static : CameraZone
{
    [SerializeField]
    private Transform _cameraPosition;

    protected override void UpdateController(CameraZoneController cameraZoneController)
    {
        base.UpdateController(cameraZoneController);
        cameraZoneController.cameraSource.position = _cameraPosition.position;
        cameraZoneController.cameraSource.rotation = _cameraPosition.rotation;
    }
}
