/*
 * Plays the assigned studio event emitter when interacted with. CanInteract refuses any player who
 * is not the lead player, while actors without a player behaviour go straight to the base check.
 */
using FMODUnity;
using UnityEngine;

public class Interactable_PlaySound : Interactable
{
    [SerializeField] private StudioEventEmitter _emitter = default;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);
        _emitter.Play();
    }

    public override bool CanInteract(Actor sourceActor)
    {
        Actor_Player actorPlayer = sourceActor.GetBehaviour<Actor_Player>();
        if (actorPlayer != null && !actorPlayer.isLeadPlayer)
            return false;

        return base.CanInteract(sourceActor);
    }
}
