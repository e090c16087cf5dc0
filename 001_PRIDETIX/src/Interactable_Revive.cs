/*
 * Interacting calls GetUp on the referenced death-reset component after the base interaction.
 */
using UnityEngine;

public class Interactable_Revive : Interactable
{
    [SerializeField] private Actor_DeathReset _deathReset = default;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        _deathReset.GetUp();
    }
}
