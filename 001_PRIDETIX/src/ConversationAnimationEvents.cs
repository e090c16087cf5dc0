/*
 * Exposes one float event, which ToggleAdjustLayer raises with an entered animator state's length.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class ConversationAnimationEvents : MonoBehaviour
{
    public FloatEvent conversationAnimStartEvent { get; private set; } = new FloatEvent();
}
