// Stand-in for UnityEngine.Video.VideoPlayer (outside code: Unity engine). Nothing is shown: a playing
// player advances its time each frame and ends its clip after the clip's length (at once without a clip),
// raising loopPointReached.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    /// <summary>Plays a VideoClip.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        internal static readonly List<VideoPlayer> all = new List<VideoPlayer>();

        private bool _playing;
        private bool _paused;

        public VideoPlayer() { all.Add(this); }

        public VideoClip clip { get; set; }
        public string url { get; set; } = "";
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public double length { get { return clip != null ? clip.length : 0.0; } }
        public float playbackSpeed { get; set; } = 1f;
        public Camera targetCamera { get; set; }
        public Renderer targetMaterialRenderer { get; set; }

        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;

        public void Prepare()
        {
            if (isPrepared) return;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
        }
        public void Play()
        {
            Prepare();
            bool wasPlaying = _playing;
            _playing = true;
            _paused = false;
            if (!wasPlaying) started?.Invoke(this);
        }
        public void Stop() { _playing = false; _paused = false; time = 0.0; isPrepared = false; }

        /// <summary>Advances a playing clip by a frame; at its end loops or stops, raising loopPointReached.</summary>
        internal void Tick(float deltaTime)
        {
            if (!_playing || !isActiveAndEnabled) return;
            time += deltaTime * playbackSpeed;
            if (time < length) return;
            if (isLooping) time = length > 0.0 ? time % length : 0.0;
            else { _playing = false; time = length; }
            loopPointReached?.Invoke(this);
        }
    }
}
