using System;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The platform video player on Unity's VideoPlayer: plays the file on the runner object, onto the
/// renderer when one is given, else on the runner's camera.
/// </summary>
public class PlatformVideoPlayer_Unity : IPlatformVideoPlayer
{
    public bool use => true;

    public event Action endReached;

    public void Play(GameObject gameObjectRunner, MeshRenderer renderer, string videoPath)
    {
        VideoPlayer player = gameObjectRunner.GetComponent<VideoPlayer>();
        if (player == null)
        {
            player = gameObjectRunner.AddComponent<VideoPlayer>();
        }

        player.url = videoPath;
        player.targetMaterialRenderer = renderer;
        player.targetCamera = renderer == null ? gameObjectRunner.GetComponent<Camera>() : null;
        player.loopPointReached += LoopPointReached;
        player.Play();
    }

    private void LoopPointReached(VideoPlayer player)
    {
        player.loopPointReached -= LoopPointReached;
        player.Stop();
        endReached?.Invoke();
    }
}
