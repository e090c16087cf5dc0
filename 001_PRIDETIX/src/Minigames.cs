using PRIDETIX.Common.Utility;

/// <summary>
/// Static record of the minigame being played; at most one runs at a time.
/// </summary>
public static class Minigames
{
    public static Minigame currentMinigame { get; private set; }
    /// <summary>
    /// A destroyed minigame compares equal to null, so this turns false with it.
    /// </summary>
    public static bool inMinigame { get { return currentMinigame != null; } }

    public static SecureEvent<Minigame> minigameStartedEvent { get; private set; } = new SecureEvent<Minigame>();
    public static SecureEvent<Minigame> minigameEndedEvent { get; private set; } = new SecureEvent<Minigame>();

    public static void StartMinigame(Minigame minigame)
    {
        currentMinigame = minigame;
        minigameStartedEvent.Invoke(minigame);
    }

    /// <summary>
    /// Ends the given minigame only if it is the current one.
    /// </summary>
    public static void EndMinigame(Minigame minigame)
    {
        if (!ReferenceEquals(currentMinigame, minigame)) return;
        currentMinigame = null;
        minigameEndedEvent.Invoke(minigame);
    }
}
