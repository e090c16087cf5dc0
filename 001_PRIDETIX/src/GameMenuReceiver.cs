/*
 * Opens the game menu when a game event arrives, loading the GameMenu scene behind a short fade
 * with game time frozen for the transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;

public class GameMenuReceiver : GameEventReceiver
{
	protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        // The flag is set before the coroutine starts, so repeated events during the fade, before
        // GameMenu.Awake runs, don't load the scene twice.
        if (GameMenu.open == false)
        {
            GameMenu.open = true;
            StartCoroutine(PauseGameRoutine());
        }
    }

    protected virtual IEnumerator PauseGameRoutine()
    {
        GameTimeFreeze gtf = new GameTimeFreeze("GameMenuReceiver");
        GameTime.AddTimeFreeze(gtf);

        GlobalReferences.instance.fadeToBlackFastTrigger.Trigger();
        // This is a real-time wait, so it still passes while game time is frozen.
        yield return new WaitForSecondsRealtime(0.25f);
        
        SceneTransitionRequest request = new SceneTransitionRequest()
        {
            loadScenes = new List<string>() { "GameMenu" },
            unloadScenes = new List<string>(),
            useLoadingScreen = false,
            loadingScreenDelay = 0,
            activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
        };

        SceneTransition.Transition(request);
        yield return null;

        while (SceneTransition.transitioning)
        {
            yield return null;
        }

        yield return null;
        Memory.BeginUnloadUnusedAssets();
        yield return null;

        GlobalReferences.instance.fadeFromBlackFastTrigger.Trigger();

        // The freeze is lifted only after the fade back in has been triggered.
        gtf.Destroy();
    }
}
