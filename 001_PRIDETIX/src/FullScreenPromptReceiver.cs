/*
 * Opens a full-screen prompt for the first player, using the event's "Title" and "Text" strings.
 */
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class FullScreenPromptReceiver : GameEventReceiver
{
    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        FullScreenPromptUI.OpenUI(Actor_Player.players[0], info.GetString("Title"), info.GetString("Text"));
    }
}
