/*
 * Sets the active state of the event's "GameObject" to the event's "Active" flag; events without
 * that object do nothing.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class EventReceiver_EnableObject : GameEventReceiver
{
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        GameObject gameObject = (GameObject)info.GetObject("GameObject");
        if (gameObject != null)
            gameObject.SetActive(info.GetBool("Active"));
    }
}
