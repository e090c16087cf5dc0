// Stand-in for UnityEngine.Application, Debug and Screen (outside code: Unity engine).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Facts of the running player; the host may set isEditor and platform.</summary>
    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>
        /// This stub always returns true, while Unity returns false in the editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isConsolePlatform { get { return platform == RuntimePlatform.PS4 || platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.Switch; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get; set; } = "1.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// The folder comes from PRIDETIX_DATA or from the temp folder here, and it is created on
        /// first read, while Unity uses its own per-application folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("PRIDETIX_DATA");
                    _persistentDataPath = string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "PRIDETIX") : env;
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
        }
        internal static bool quitRequested;

        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

        public static void Quit() { Quit(0); }
        /// <summary>
        /// Unlike Unity, whose player exits after these callbacks, this stub never ends the
        /// process: it only sets quitRequested, sends OnApplicationQuit and raises quitting.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            quitRequested = true;
            foreach (MonoBehaviour mb in PlayerLoop.behaviours.ToArray()) PlayerLoop.Call(mb, mb.messages.OnApplicationQuit);
            quitting?.Invoke();
        }
        internal static void Reset() { quitRequested = false; _persistentDataPath = null; platform = RuntimePlatform.WindowsPlayer; systemLanguage = SystemLanguage.English; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32, GameCoreXboxOne = 37, PS5 = 38 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
        void Log(string tag, object message);
        void Log(LogType logType, object message);
    }

    /// <summary>Writes each log line to standard error.</summary>
    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public LogType filterLogType { get; set; } = LogType.Log;
            public void Log(object message) { Write("Log", message); }
            public void Log(string tag, object message) { Write("Log", tag + ": " + message); }
            public void Log(LogType logType, object message) { Write(logType.ToString(), message); }
        }

        public static ILogger unityLogger { get; } = new Logger();

        /// <summary>
        /// filterLogType is ignored here, unlike Unity, which drops messages that the filter
        /// excludes.
        /// </summary>
        private static void Write(string level, object message)
        {
            if (!unityLogger.logEnabled) return;
            Console.Error.WriteLine("[" + level + "] " + message);
        }
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { PlayerLoop.Logged(exception); Write("Exception", exception); }
        /// <summary>
        /// These draw nothing here, while Unity shows them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
