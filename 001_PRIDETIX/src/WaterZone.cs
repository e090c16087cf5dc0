using UnityEngine;

/// <summary>
/// A body of water: actors inside register it with their Actor_Water, which slows them by the
/// zone's thickness (1 is no slowing). Unlike other triggers it blocks the camera, so the camera
/// stays above the surface.
/// </summary>
public class WaterZone : TriggerObject
{
    [SerializeField] private float _thiccness = 0.6f;

    public float thiccness { get { return _thiccness; } }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        Actor_Water water = actor.GetBehaviour<Actor_Water>();
        if (water != null)
            water.RegisterWaterZone(this);
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);
        Actor_Water water = actor.GetBehaviour<Actor_Water>();
        if (water != null)
            water.RemoveWaterZone(this);
    }
}
