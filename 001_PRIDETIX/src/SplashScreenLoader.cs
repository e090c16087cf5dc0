/*
 * Registers a method to run before the first scene loads; its body does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenLoader
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void ShowSplashScreen()
    {
    }
}
