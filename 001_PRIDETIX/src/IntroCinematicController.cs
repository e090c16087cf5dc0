/*
 * Plays the intro timeline with menu input bound to the current device, and fades in once any
 * scene transition finishes. The cinematic ends on a confirm press after 0.5 s, or when the
 * director stops after at least 10 s. Ending fades to black, waits one real second, zeroes the LOD
 * distance modifier and transitions to the Game scene, unloading Cinematic and Overworld.
 */
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.Playables;

public class IntroCinematicController : MonoBehaviour
{
    // Setup
    [SerializeField] private PlayableDirector _playableDirector;
    [SerializeField] private InputSystem_Menu _inputSystem;
    
    // Local variables
    private bool _videoOver;
    
    // Timer
    private float _timer;
    
    private void Start()
    {
        _inputSystem.deviceIndexPair.inputDeviceData = ApplicationConfigData.instance.GetCurrentInputDevice(true);
        _playableDirector.Play();
        _playableDirector.stopped += EndOfCinematicReached;

        StartCoroutine(StartCinematicRoutine());
    }

    private void EndOfCinematicReached(PlayableDirector obj)
    {
        // A director stop before 10 s is ignored; after that, only a confirm press ends the
        // cinematic.
        if (_timer >= 10f)
        {
            EndCinematic();
        }
    }

    private void Update()
    {
        // Uses unscaled time, so Time.timeScale does not slow it; the value stops at 100.
        _timer = Mathf.MoveTowards(_timer, 100f, Time.unscaledDeltaTime);
        // Confirm presses in the first 0.5 s are ignored.
        if (_timer > 0.5f && _inputSystem.confirm.onDown)
        {
            EndCinematic();
        }
    }

    private void EndCinematic()
    {
        // Whichever of confirm or the director stopping comes first starts the exit; later calls
        // do nothing.
        if (!_videoOver)
        {
            _videoOver = true;
            StartCoroutine(EndOfCinematicRoutine());
        }
    }

    private IEnumerator StartCinematicRoutine()
    {
        // Fading in waits until any scene transition in progress has finished.
        yield return new WaitWhile(() => SceneTransition.transitioning);
        
        GlobalReferences.instance.fadeFromBlackTrigger.Trigger(true);
    }
    
    private IEnumerator EndOfCinematicRoutine()
    {
        GlobalReferences.instance.fadeToBlackTrigger.Trigger(true);
        yield return new WaitForSecondsRealtime(1f);
        Quality.SetLodDistanceModifier(0f);
        var sceneTransitionRequest = new SceneTransitionRequest
        {
            loadingScreenDelay = 0f,
            loadScenes = new List<string>{ "Game" },
            unloadScenes = new List<string>{ "Cinematic", "Overworld" },
            useLoadingScreen = true,
            activeSceneName = "Game"
        };
        SceneTransition.Transition(sceneTransitionRequest);
        yield return 0f;
        yield return new WaitWhile(() => SceneTransition.transitioning);
    }
}
