/*
 * Interacting advances the linked FountainSymbolObject one step, without firing that object's own
 * interaction triggers.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Interactable_FountainObject : Interactable
{
    [SerializeField] private FountainSymbolObject _symbolCube;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        _symbolCube.ChangeSymbol();
    }
}
