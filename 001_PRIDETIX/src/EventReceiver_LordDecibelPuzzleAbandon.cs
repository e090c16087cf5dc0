/*
 * While a DecibelPuzzle is active, fires the configured triggers and then abandons the current
 * puzzle. Outside a puzzle, received events do nothing.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class EventReceiver_LordDecibelPuzzleAbandon : GameEventReceiver
{
    [SerializeField] private List<GameEventTrigger> _triggers;
    
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        if (DecibelPuzzle.inPuzzle)
        {
            GameEventManager.Execute(_triggers);
            DecibelPuzzle.current.AbandonPuzzle();
        }
    }
}
