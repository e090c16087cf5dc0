/*
 * On activation, runs the listed game event triggers through GameEventManager, then fires the
 * close-menu trigger with true.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class OptionsElement_GameEvents : OptionsElement_Activate
{
    [SerializeField] private List<GameEventTrigger> _triggers;
    [SerializeField] private GameEventTrigger _closeMenuEvent;

    protected override void Activate()
    {
        base.Activate();

        GameEventManager.Execute(_triggers);
        _closeMenuEvent.Trigger(true);
    }
}
