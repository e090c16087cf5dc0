/*
 * Represents one on-screen button hint as a plain data object: a tag, a priority level, a button
 * ID, a world position, and the spammer and stickToScreenEdge flags. Callers move it with
 * UpdatePosition, report input through ButtonPressed, which fires buttonPressedEvent, and end it
 * with Destroy, which fires destroyEvent with the prompt itself as the argument.
 */
using UnityEngine;

public class ButtonPromptEvent : PRIDETIX.Common.Utility.SecureEvent<ButtonPrompt>
{

}

public class ButtonPrompt
{
    public bool destroyed;
    public ButtonPrompt.ButtonPromptEvent destroyEvent = new ButtonPrompt.ButtonPromptEvent();
    public ButtonPromptPriorityLevel priorityLevel;
    public string tag;
    public string buttonID;
    public Vector3 position;
    public bool spammer;
    public bool stickToScreenEdge;
    public PRIDETIX.Common.Utility.SecureEvent buttonPressedEvent = new PRIDETIX.Common.Utility.SecureEvent();

    public ButtonPrompt(string newTag, ButtonPromptPriorityLevel newPriorityLevel, string newButtonID, Vector3 newPosition, bool newSpammer = false, bool newStickToScreenEdge = false, bool immediateDisplay = false)
    {
        destroyEvent = new ButtonPrompt.ButtonPromptEvent();
        tag = newTag;
        buttonID = newButtonID;
        priorityLevel = newPriorityLevel;
        position = newPosition;
        spammer = newSpammer;
        stickToScreenEdge = newStickToScreenEdge;
    }

    public void Destroy()
    {
        // The destroyed flag turns repeated calls into no-ops, so listeners such as
        // ButtonPromptGroup receive the event at most once.
        if (!destroyed)
        {
            // Setting the flag before invoking means a listener that calls Destroy again does not
            // fire the event a second time.
            destroyed = true;
            destroyEvent.Invoke(this);
        }
    }

    public void UpdatePosition(Vector3 newPosition)
    {
        position = newPosition;
    }


    public void ButtonPressed()
    {
        buttonPressedEvent.Invoke();
    }

    public class ButtonPromptEvent : PRIDETIX.Common.Utility.SecureEvent<ButtonPrompt>
    {

    }
}
