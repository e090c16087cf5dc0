/*
 * Runs its game event triggers as soon as the row gains hover, without waiting for a select press.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class OptionsElement_QuitToMenu : OptionsElement
{
    [SerializeField] private List<GameEventTrigger> _triggers;

    public override void GainHover()
    {
        base.GainHover();

        GameEventManager.Execute(_triggers);
    }
}
