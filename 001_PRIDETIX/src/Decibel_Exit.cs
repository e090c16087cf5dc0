/*
 * While a Decibel puzzle is active, triggering this exit runs its configured game events and then
 * abandons the current puzzle; otherwise only the base action runs.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Decibel_Exit : TriggerObject
{
    [SerializeField] private List<GameEventTrigger> _triggers = default;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        if (DecibelPuzzle.inPuzzle)
        {
            GameEventManager.Execute(_triggers);
            DecibelPuzzle.current.AbandonPuzzle();
        }
    }
}
