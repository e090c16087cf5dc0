/*
 * Fires one GameEventTrigger when the sibling Overloadable reaches Overloaded. It subscribes to
 * overloadStateEvent in Start and ignores the Idle and Overloading notifications.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Interaction;
using UnityEngine;

[RequireComponent(typeof(Overloadable))]
public class Overloadable_GameEvent : MonoBehaviour
{
    [SerializeField] private GameEventTrigger _gameEventTrigger = default;

    private Overloadable _overloadable = default;

    private void Start()
    {
        _overloadable = GetComponent<Overloadable>();
        if(_overloadable != null)
        {
            // Because it listens only to the event, a saved Overloaded state restored at load does
            // not fire the trigger.
            _overloadable.overloadStateEvent.AddListener(OverloadReceived);
        }
    }

    private void OverloadReceived(Overloadable.OverloadableState overloadableState)
    {
        if(overloadableState == Overloadable.OverloadableState.Overloaded)
        {
            _gameEventTrigger.Trigger(true);
        }
    }
}
