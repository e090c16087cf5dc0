/// <summary>
/// Holds an actor's button prompts in a group; a prompt counts as active whenever the group holds
/// any, and the group chooses which one is current.
/// </summary>
public class Actor_ButtonPrompt : ActorBehaviour
{
    private ButtonPromptGroup _buttonPromptGroup = new ButtonPromptGroup();

    public bool buttonActive => _buttonPromptGroup.buttonPrompts.Count > 0;
    public ButtonPrompt currentButtonPrompt => _buttonPromptGroup.GetButtonPrompt();

    public void AddButtonPrompt(ButtonPrompt newButtonPrompt)
    {
        _buttonPromptGroup.AddButtonPrompt(newButtonPrompt);
    }
}
