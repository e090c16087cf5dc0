using UnityEngine;

/// <summary>
/// A volume over a ground slammable that hands it to an actor's ground slam while the actor is
/// inside, and clears it when he leaves.
/// </summary>
public class TriggerObject_GroundSlam : TriggerObject
{
    [SerializeField] private GroundSlammable _groundSlammable;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        Actor_GroundSlam groundSlam = actor.GetBehaviour<Actor_GroundSlam>();
        if (groundSlam != null)
        {
            groundSlam.SetHoverSlammable(_groundSlammable);
        }
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);

        if (actor != null)
        {
            Actor_GroundSlam groundSlam = actor.GetBehaviour<Actor_GroundSlam>();
            if (groundSlam != null)
            {
                groundSlam.ClearHoverSlammable();
            }
        }
    }
}
