/*
 * Runs a list of game events through GameEventManager when the sibling Overloadable reaches
 * Overloaded. It subscribes to overloadStateEvent in Start.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Interaction;
using UnityEngine;

[RequireComponent(typeof(Overloadable))]
public class Overloadable_GameEvents : MonoBehaviour
{
    [SerializeField] private List<GameEventTrigger> _gameEventsToTrigger = default;

    private Overloadable _overloadable = default;

    private void Start()
    {
        _overloadable = GetComponent<Overloadable>();
        if(_overloadable != null)
        {
            _overloadable.overloadStateEvent.AddListener(OverloadReceived);
        }
    }

    private void OverloadReceived(Overloadable.OverloadableState overloadableState)
    {
        // Idle and Overloading notifications are ignored. Since Overload raises Overloaded only
        // once, the list runs once per load.
        if(overloadableState == Overloadable.OverloadableState.Overloaded)
        {
            GameEventManager.Execute(_gameEventsToTrigger);
        }
    }
}
