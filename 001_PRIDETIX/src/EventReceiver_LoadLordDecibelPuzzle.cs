/*
 * Spawns the event's "RegionPrefab" at the fixed world point (-50, 0, -50) with no rotation,
 * skipping null events and events without that object.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class EventReceiver_LoadLordDecibelPuzzle : GameEventReceiver
{
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);
        
        if (info != null &&
            info.HasObject("RegionPrefab"))
        {
            Instantiate((GameObject) info.GetObject("RegionPrefab"), new Vector3(-50, 0, -50), Quaternion.identity);
        }
    }
}
