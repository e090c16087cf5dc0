using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using PRIDETIX.OpenWorld.RegionLoading;
using UnityEngine;

/// <summary>
/// Tells the game's static state that the player quit to the main menu: the global quit-to-menu
/// channel (raised by the menu's quit triggers) is passed on to quitToMenuEvent, and the game's
/// scenes give way to the main menu.
/// </summary>
public static class Quitting
{
    public static SecureEvent quitToMenuEvent { get; private set; } = new SecureEvent();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        GlobalReferences.instance.quitToMenuEvent.AddListener(QuitReceived);
    }

    private static void QuitReceived(GameEventInfo info)
    {
        QuitToMenu();
        SceneTransition.Transition(new SceneTransitionRequest
        {
            loadScenes = new List<string> { "MainMenu" },
            unloadScenes = new List<string> { "Game", "GameMenu", RegionLoading.currentRegionScene },
            activeSceneName = "MainMenu",
            useLoadingScreen = true
        });
    }

    public static void QuitToMenu()
    {
        quitToMenuEvent.Invoke();
    }
}
