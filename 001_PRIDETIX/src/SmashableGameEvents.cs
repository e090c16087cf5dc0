/*
 * Fires a list of game events when the linked Smashable reports Smashed, and ignores Idle and
 * Smashing. It subscribes in Start, so any change raised before then is not seen.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

public class SmashableGameEvents : MonoBehaviour
{
    [SerializeField]
    private Smashable _smashable;
    [SerializeField]
    private List<GameEventTrigger> _smashEvents;

    private void Start()
    {
        _smashable.smashChangeStateEvent.AddListener(StateChangeReceived);
    }

    private void StateChangeReceived(Smashable.SmashableState smashableState)
    {
        if (smashableState == Smashable.SmashableState.Smashed)
        {
            GameEventManager.Execute(_smashEvents);
        }
    }
}
