/// <summary>
/// Dry ground that must not be remembered as a safe spot to respawn on.
/// </summary>
public class UnsafeDryLandZone : TriggerObject
{
    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        Actor_SafeGroundDetection safeGroundDetection = actor.GetBehaviour<Actor_SafeGroundDetection>();
        if (safeGroundDetection != null)
            safeGroundDetection.RegisterUnsafeDryLandZone(this);
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);
        Actor_SafeGroundDetection safeGroundDetection = actor.GetBehaviour<Actor_SafeGroundDetection>();
        if (safeGroundDetection != null)
            safeGroundDetection.RemoveUnsafeDryLandZone(this);
    }
}
