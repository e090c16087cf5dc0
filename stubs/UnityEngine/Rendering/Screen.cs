// Stand-in for UnityEngine.Screen (outside code: Unity engine). 1920x1080 at 60 Hz until SetResolution.
namespace UnityEngine
{
    /// <summary>The display: its size, mode and the resolutions it offers.</summary>
    public static class Screen
    {
        private static Resolution _current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get { return _current.width; } }
        public static int height { get { return _current.height; } }
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return _current; } }
        /// <summary>
        /// The list is fixed at three 60 Hz sizes in this stub, whereas Unity reports the modes the
        /// display actually supports.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _current = new Resolution { width = width, height = height, refreshRate = _current.refreshRate };
            fullScreen = fullscreen;
        }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
}
