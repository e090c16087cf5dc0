/*
 * Acts only on events whose ID string equals _id and whose Active flag is false; it then turns
 * looping off on every listed speaker animation.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Receives the event associated with the ShutdownSwitch and reacts appropriately, shutting down the speakers.
/// </summary>
public class Decibel_Shutdown : GameEventReceiver
{
    [SerializeField] private string                     _id;
    [SerializeField] protected List<SimpleAnimation>    _speakerAnimatons;

    public string id { get { return _id; } }

    protected override void ReceiveEvent(GameEventInfo gameEventInfo)
    {
        // Events with Active set to true are ignored, and nothing here turns looping back on.
        if (gameEventInfo.GetString("ID") == _id && !gameEventInfo.GetBool("Active"))
        {
            ShutdownSpeakers();
        }
    }

    private void ShutdownSpeakers()
    {
        foreach (SimpleAnimation speakerAnimation in _speakerAnimatons)
        {
            speakerAnimation.SetLoop(false);
        }
    }
}
