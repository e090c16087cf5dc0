// Stand-in for UnityEngine.Time (outside code: Unity engine). The player loop sets it.
namespace UnityEngine
{
    /// <summary>Frame timing, scaled and unscaled.</summary>
    public static class Time
    {
        private static float _deltaTime;
        private static bool _inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedUnscaledDeltaTime { get { return timeScale == 0f ? fixedDeltaTime : fixedDeltaTime / timeScale; } }
        public static float time { get { return _inFixedStep ? fixedTime : _time; } }
        private static float _time;
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This advances only by the frame steps the loop feeds in, whereas Unity reads a real
        /// clock that also runs between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        internal static float levelLoadTime;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; _deltaTime = 0f; unscaledDeltaTime = 0f; _time = 0f; fixedTime = 0f; unscaledTime = 0f; frameCount = 0; levelLoadTime = 0f; _inFixedStep = false;
        }
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            _deltaTime = Mathf.Min(dt, maximumDeltaTime) * timeScale;
            _time += _deltaTime;
        }
        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; _inFixedStep = true; }
        internal static void EndFixedStep() { _inFixedStep = false; }
    }
}
