using System.Collections.Generic;

/// <summary>
/// What one scene transition does: the scenes to unload and load, the scene to make active, and
/// whether the loading screen covers it.
/// </summary>
public class SceneTransitionRequest
{
    public List<string> loadScenes = new List<string>();
    public List<string> unloadScenes = new List<string>();
    public string activeSceneName;
    public bool useLoadingScreen;
    public float loadingScreenDelay;
}
