/*
 * Spawns the event's "Prefab" either at a "PositionObject" GameObject's world position and
 * rotation, or at a "Position" PositionData point, turned by its angle around Y.
 */
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using UnityEngine.Events;

public class EventReceiver_Instantiate : GameEventReceiver
{
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        GameObject obj = (GameObject)info.GetObject("Prefab");
        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;

        // PositionObject wins when both are present. With neither, nothing is spawned, so the zero
        // defaults are never used.
        if (info.HasObject("PositionObject"))
        {
            pos = ((GameObject)info.GetObject("PositionObject")).transform.position;
            rot = ((GameObject)info.GetObject("PositionObject")).transform.rotation;
            Instantiate(obj, pos, rot);
        }
        else if (info.HasObject("Position"))
        {
            pos = ((PositionData)info.GetObject("Position")).position;
            rot = Quaternion.Euler(0, ((PositionData)info.GetObject("Position")).angle, 0);
            Instantiate(obj, pos, rot);
        }
    }
}
