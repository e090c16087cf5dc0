using UnityEngine;

/// <summary>
/// The trigger volume of a camera zone: an actor that enters gets the zone's camera source, and
/// loses it on leaving.
/// </summary>
public class TriggerObject_CameraZone : TriggerObject
{
    [SerializeField] private CameraZone _cameraZone;

    private void Awake()
    {
        if (_cameraZone == null)
            _cameraZone = GetComponent<CameraZone>();
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        _cameraZone.Enter(actor);
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);
        _cameraZone.Exit(actor);
    }
}
