/*
 * Passes each received event's "Assignment" string to CustomValues.ParseAssignment, after the base
 * receiver's handling.
 */
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class EventReceiver_CustomValueAssignment : GameEventReceiver
{
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);
        
        CustomValues.ParseAssignment(info.GetString("Assignment"));
    }
}
