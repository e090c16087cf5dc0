using PRIDETIX.Common.Utility;

/// <summary>
/// On PC, which devices the players use: the keyboard or a pad for the lead player, and whether a
/// second player is on a pad. Listeners hear each change and look their devices up again.
/// </summary>
public static class PCInput
{
    public enum PCInputMode
    {
        Keyboard1P, Controller1P, Keyboard2P, Controller2P
    }

    public static PCInputMode currentPCInputMode { get; private set; } = PCInputMode.Keyboard1P;
    public static SecureEvent inputChangedEvent { get; private set; } = new SecureEvent();

    public static void SetPCInputMode(PCInputMode mode)
    {
        if (mode == currentPCInputMode)
            return;
        currentPCInputMode = mode;
        inputChangedEvent.Invoke();
    }

    /// <summary>
    /// Keeps the lead player's device and switches between one and two players.
    /// </summary>
    public static void SetTwoPlayer(bool value)
    {
        bool keyboard = currentPCInputMode == PCInputMode.Keyboard1P || currentPCInputMode == PCInputMode.Keyboard2P;
        if (value)
            SetPCInputMode(keyboard ? PCInputMode.Keyboard2P : PCInputMode.Controller2P);
        else
            SetPCInputMode(keyboard ? PCInputMode.Keyboard1P : PCInputMode.Controller1P);
    }
}
