using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Tells the game's static state that the player quit to the main menu: the global quit-to-menu
/// channel (raised by the menu's quit triggers) is passed on to quitToMenuEvent.
/// </summary>
public static class Quitting
{
    public static SecureEvent quitToMenuEvent { get; private set; } = new SecureEvent();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        GlobalReferences.instance.quitToMenuEvent.AddListener(info => QuitToMenu());
    }

    public static void QuitToMenu()
    {
        quitToMenuEvent.Invoke();
    }
}
