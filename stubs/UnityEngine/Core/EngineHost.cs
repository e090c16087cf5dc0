// Stand-in engine host API (outside code: Unity engine; stand-in only, no Unity counterpart): boot, frames and scene builders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine as the Unity player would.</summary>
    public static class EngineHost
    {
        public const float frameTime = 1f / 60f;

        /// <summary>Exceptions that game code threw inside the player loop (logged as Unity does).</summary>
        public static IReadOnlyList<Exception> exceptions { get { return PlayerLoop.exceptions; } }
        public static bool quitRequested { get { return Application.quitRequested; } }

        /// <summary>Registers the builder that creates a scene's objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            SceneManager.builders[name] = builder;
            if (!SceneManager.buildOrder.Contains(name)) SceneManager.buildOrder.Add(name);
        }

        /// <summary>Ends every object and scene and clears the engine's state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null && Object.IsAlive(go)) go.DestroyNow();
            GameObject.all.Clear();
            foreach (ScriptableObject so in ScriptableObject.all.ToArray()) so.destroyed = true;
            ScriptableObject.all.Clear();
            PlayerLoop.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Application.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
        }

        /// <summary>Resets, then runs the game's RuntimeInitializeOnLoadMethod hooks in Unity's order around
        /// loading the first scene.</summary>
        public static void Boot(Assembly game, string firstScene)
        {
            Reset();
            PlayerPrefs.Load();
            var hooks = game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (method: m, attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(h => h.attr != null && !h.method.ContainsGenericParameters).ToList();
            foreach (RuntimeInitializeLoadType stage in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad })
            {
                Run(hooks.Where(h => h.attr.loadType == stage));
            }
            if (firstScene != null) SceneManager.Load(firstScene, LoadSceneMode.Single);
            Run(hooks.Where(h => h.attr.loadType == RuntimeInitializeLoadType.AfterSceneLoad));
        }
        private static void Run(IEnumerable<(MethodInfo method, RuntimeInitializeOnLoadMethodAttribute attr)> hooks)
        {
            foreach (var h in hooks)
            {
                try { h.method.Invoke(null, null); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float deltaTime = frameTime) { PlayerLoop.Frame(deltaTime); }
        /// <summary>Runs frames.</summary>
        public static void Frames(int count, float deltaTime = frameTime) { for (int i = 0; i < count; i++) Frame(deltaTime); }
        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Seconds(float seconds, float deltaTime = frameTime) { Frames(Mathf.CeilToInt(seconds / deltaTime - 1e-4f), deltaTime); }
    }
}
