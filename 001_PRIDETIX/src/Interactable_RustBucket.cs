/*
 * Opens the fast travel UI for the interacting actor. Only the lead player may interact; a
 * non-lead player is refused before the base check runs.
 */
using UnityEngine;

public class Interactable_RustBucket : Interactable
{
    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        FastTravelUI.OpenUI(sourceActor);
    }

    public override bool CanInteract(Actor sourceActor)
    {
        Actor_Player actorPlayer = sourceActor.GetBehaviour<Actor_Player>();
        if (actorPlayer != null && !actorPlayer.isLeadPlayer)
            return false;

        return base.CanInteract(sourceActor);
    }
}
