/*
 * Interacting while a Decibel puzzle is active runs the configured game events and then finishes
 * the current puzzle; otherwise only the base interaction runs.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Decibel_FinalLever : Interactable
{
    [SerializeField] private List<GameEventTrigger> _triggers = default;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);
        if (DecibelPuzzle.inPuzzle)
        {
			GameEventManager.Execute(_triggers);
            DecibelPuzzle.current.FinishPuzzle();
        }
    }
}
