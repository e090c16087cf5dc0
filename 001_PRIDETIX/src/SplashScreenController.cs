/*
 * Plays a list of splash videos in order, each with an optional FMOD audio event at the same
 * index, then fades to black and swaps the Splash scene for the Legal scene. Each video runs
 * through a PlatformVideoPlayer when its object has one that can be used, and otherwise through
 * the plain VideoPlayer. Both paths end in EndOfVideoReached, which advances the index and either
 * starts the next video or finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class SplashScreenController : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    [SerializeField] private List<VideoPlayer> _videoPlayers;
    /// <summary>
    /// Indexed in step with _videoPlayers, so it needs at least as many entries. An empty string
    /// means that video plays without audio.
    /// </summary>
    [FMODUnity.EventRef, SerializeField] private List<string> _fmodAudios;

    private int _currentVideoIndex;
    private FMOD.Studio.EventInstance _fmodEventInstance;

    private void Start()
    {
        StartNextVideo();
    }

    private void StartNextVideo()
    {
        var player = _videoPlayers[_currentVideoIndex].GetComponent<PlatformVideoPlayer>();

        if (player != null && player.canUse)
        {
            // The listener removes itself before advancing, so a later end event on this player
            // does not run EndOfVideoReached a second time.
            player.endReachedevent.AddListener(() =>
            {
                player.endReachedevent.RemoveAllListeners();
                EndOfVideoReached();
            });
            player.Play(_camera.gameObject);
        }
        else
        {
            _videoPlayers[_currentVideoIndex].loopPointReached += EndOfVideoReached;
            _videoPlayers[_currentVideoIndex].Play();
        }

        if (!string.IsNullOrEmpty(_fmodAudios[_currentVideoIndex]))
        {
            _fmodEventInstance = FMODUnity.RuntimeManager.CreateInstance(_fmodAudios[_currentVideoIndex]);
            _fmodEventInstance.start();
        }

    }

    /// <summary>
    /// The optional parameter lets one method serve both as the VideoPlayer loopPointReached
    /// handler and as a plain call from the platform player's listener.
    /// </summary>
    private void EndOfVideoReached(VideoPlayer vp = null)
    {
        _fmodEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _fmodEventInstance.release();

        _videoPlayers[_currentVideoIndex].loopPointReached -= EndOfVideoReached;
        _videoPlayers[_currentVideoIndex].Stop();

        _currentVideoIndex++;

        // Example: with three videos, finishing index 2 raises the index to 3, which starts
        // Finish.
        if (_currentVideoIndex >= _videoPlayers.Count)
        {
            StartCoroutine(Finish());
        }
        else
        {
            StartNextVideo();
        }
    }

    private IEnumerator Finish()
    {
        ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastTrigger.Trigger(true);

        // A realtime wait, so the 0.25 second fade completes even when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.25f);

        var sceneTransitionRequest = new SceneTransitionRequest();
        sceneTransitionRequest.loadingScreenDelay = 0.0f;
        sceneTransitionRequest.loadScenes = new List<string>();
        sceneTransitionRequest.loadScenes.Add("Legal");
        sceneTransitionRequest.unloadScenes = new List<string>();
        sceneTransitionRequest.unloadScenes.Add("Splash");
        sceneTransitionRequest.useLoadingScreen = false;

        SceneTransition.Transition(sceneTransitionRequest);
    }
}
