/*
 * Keeps button prompts ordered by priority so GetButtonPrompt returns the one to show, and drops
 * each prompt once it fires its destroy event.
 */
using System.Collections.Generic;

public class ButtonPromptGroup
{
    public List<ButtonPrompt> buttonPrompts { get; private set; }

    public ButtonPromptGroup()
    {
        buttonPrompts = new List<ButtonPrompt>();
    }

    public void AddButtonPrompt(ButtonPrompt buttonPrompt)
    {
        if (!buttonPrompts.Contains(buttonPrompt))
        {
            buttonPrompts.Add(buttonPrompt);
            // Comparing y to x sorts in descending order, so the highest priorityLevel sits at
            // index 0.
            buttonPrompts.Sort((x, y) => y.priorityLevel.CompareTo(x.priorityLevel));
            buttonPrompt.destroyEvent.AddListener(ButtonPromptDestroyed);
        }
    }

    public ButtonPrompt GetButtonPrompt()
    {
        if (buttonPrompts.Count <= 0)
            return null;

        return buttonPrompts[0];
    }

    private void ButtonPromptDestroyed(ButtonPrompt buttonPrompt)
    {
        buttonPrompts.Remove(buttonPrompt);
    }
}
