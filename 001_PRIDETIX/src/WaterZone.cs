/// <summary>
/// A body of water: actors inside register it with their Actor_Water. Unlike other triggers it
/// blocks the camera, so the camera stays above the surface.
/// </summary>
public class WaterZone : TriggerObject
{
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
