// Stand-in for UnityEngine.Playables.PlayableDirector (outside code: Unity engine). Nothing is animated:
// a playing director advances its time each frame and, at the end of its asset's duration (at once
// without an asset), stops, holds or loops as its wrap mode says.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>Plays a timeline asset.</summary>
    public class PlayableDirector : Behaviour
    {
        internal static readonly List<PlayableDirector> all = new List<PlayableDirector>();

        public PlayableDirector() { all.Add(this); }

        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; } = PlayState.Paused;
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : 0.0; } }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Stop()
        {
            bool wasPlaying = state == PlayState.Playing;
            state = PlayState.Paused;
            time = initialTime;
            if (wasPlaying) stopped?.Invoke(this);
        }

        /// <summary>Advances a playing director by a frame and applies its wrap mode at the end.</summary>
        internal void Tick(float deltaTime, float unscaledDeltaTime)
        {
            if (state != PlayState.Playing || !isActiveAndEnabled) return;
            time += timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? unscaledDeltaTime : deltaTime;
            if (time < duration) return;
            if (extrapolationMode == DirectorWrapMode.Loop) time = duration > 0.0 ? time % duration : 0.0;
            else if (extrapolationMode == DirectorWrapMode.Hold) time = duration;
            else Stop();
        }
    }

    /// <summary>A timeline asset: its duration in seconds.</summary>
    public class PlayableAsset : ScriptableObject
    {
        [SerializeField] private double _duration;

        public virtual double duration { get { return _duration; } }
    }

    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }
}
