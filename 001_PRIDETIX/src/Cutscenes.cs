/*
 * Holds a global cutscene flag that is reset to false on quitting to the menu, via a listener
 * registered before the first scene loads.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

// ReSharper disable CommentTypo

public class Cutscenes
{
    // Fields
    public static bool inCutscene;
    
    // Methods
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private static void QuitReceived()
    {
        inCutscene = false;
    }
}
