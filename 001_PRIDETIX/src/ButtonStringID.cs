/// <summary>
/// Pairs a tutorial button with the input id whose icon shows it.
/// </summary>
[System.Serializable]
public struct ButtonStringID
{
    public ConAct_TutorialPrompt.ButtonPress button;
    public string id;
}
