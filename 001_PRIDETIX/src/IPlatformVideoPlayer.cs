/*
 * Video player contract: a use flag, a Play call on a renderer with a path, and an endReached
 * event.
 */
using System;
using UnityEngine;

public interface IPlatformVideoPlayer
{
    bool use { get; }

    event Action endReached;
    void Play(GameObject gameObjectRunner, MeshRenderer renderer, string videoPath);
}
