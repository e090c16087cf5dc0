using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Plays its video through the platform's video player (Platform.videoPlayer) and raises
/// endReachedevent when the video ends.
/// </summary>
public class PlatformVideoPlayer : MonoBehaviour
{
    [SerializeField] private MeshRenderer _renderer;
    [SerializeField] private string _videoPath;

    public SecureEvent endReachedevent = new SecureEvent();

    public bool canUse => Platform.videoPlayer != null && Platform.videoPlayer.use;

    public void Play(GameObject gameObjectRunner)
    {
        Platform.videoPlayer.endReached += EndReached;
        Platform.videoPlayer.Play(gameObjectRunner, _renderer, _videoPath);
    }

    private void EndReached()
    {
        Platform.videoPlayer.endReached -= EndReached;
        endReachedevent.Invoke();
    }
}
