/*
 * Places the zone's camera source at the players' average position plus the offset between two
 * reference transforms, easing position and rotation toward those targets.
 */
using JetBrains.Annotations;
using UnityEngine;

public class CameraZone_ForestExperiment : CameraZone
{
    [SerializeField] private Transform _referencePlayer;
    [SerializeField] private Transform _referencePosition;
    protected override void UpdateController(CameraZoneController cameraZoneController)
    {
        base.UpdateController(cameraZoneController);
        Vector3 playerCenter = Vector3.zero;
        foreach(Actor actor in Actor_Player.players)
        {
            playerCenter += actor.transform.position;
        }
        playerCenter /= Actor_Player.players.Count;

        // A factor of fixedDeltaTime × 10, for example 0.2 at 0.02 s, closes that share of the gap
        // on each call.
        cameraZoneController.cameraSource.position = Vector3.Lerp(cameraZoneController.cameraSource.position,
            playerCenter + (_referencePosition.position - _referencePlayer.position),
            Time.fixedDeltaTime * 10);

        cameraZoneController.cameraSource.rotation = Quaternion.Slerp(cameraZoneController.cameraSource.rotation, 
            _referencePosition.rotation,
            Time.fixedDeltaTime * 10);
    }
}
