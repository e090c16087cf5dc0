/*
 * Callers queue requests through Transition. A single coroutine, started only when none is
 * running, works through the queue in order, so a request made mid-transition waits behind the
 * current one. ResetState clears the queue and the flag at subsystem registration, so each play
 * session starts idle.
 */
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries out scene transition requests one at a time: unloads every loaded instance of the listed
/// scenes, loads the new ones additively, sets the active scene, behind the loading screen when asked.
/// </summary>
public static class SceneTransition
{
    private static readonly Queue<SceneTransitionRequest> _requests = new Queue<SceneTransitionRequest>();

    /// <summary>
    /// True from the first request until the queue is empty.
    /// </summary>
    public static bool transitioning { get; private set; }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void ResetState()
    {
        _requests.Clear();
        transitioning = false;
    }

    public static void Transition(SceneTransitionRequest request)
    {
        _requests.Enqueue(request);

        if (!transitioning)
        {
            transitioning = true;
            CoroutineRunner.RunCoroutine(TransitionRoutine());
        }
    }

    private static IEnumerator TransitionRoutine()
    {
        while (_requests.Count > 0)
        {
            SceneTransitionRequest request = _requests.Dequeue();
            // The loading screen is used only if the request asks for it and an existing
            // CameraFadeUI allows it; the result is kept so the screen is hidden only if it was
            // shown.
            bool loadingScreen = request.useLoadingScreen && CameraFadeUI.instance != null && CameraFadeUI.instance.canUseLoadingScreen;

            if (loadingScreen)
            {
                CameraFadeUI.instance.EnableRandomLoadingScreen();
                yield return new WaitForSecondsRealtime(request.loadingScreenDelay);
            }

            // A null list counts as empty; each loaded instance of a named scene is unloaded in
            // turn, each awaited before the next.
            foreach (string sceneName in request.unloadScenes ?? new List<string>())
            {
                foreach (Scene scene in SceneManagerExtensions.GetSceneInstances(sceneName))
                {
                    yield return SceneManager.UnloadSceneAsync(scene);
                }
            }

            foreach (string sceneName in request.loadScenes ?? new List<string>())
            {
                yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            }

            if (!string.IsNullOrEmpty(request.activeSceneName))
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(request.activeSceneName));
            }

            // The instance is checked again, since it may be gone after the scene changes.
            if (loadingScreen && CameraFadeUI.instance != null)
            {
                CameraFadeUI.instance.DisableLoadingScreen();
            }
        }

        transitioning = false;
    }
}
