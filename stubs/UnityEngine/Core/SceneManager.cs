// Stand-in for UnityEngine.SceneManagement (outside code: Unity engine). A scene is built by the
// builder that the host registered for its name; an unregistered name loads as an empty scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public int buildIndex;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public int handle { get { return data?.handle ?? 0; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object other) { return other is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    /// <summary>Loads, unloads and activates scenes.</summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> buildOrder = new List<string>();
        private static readonly List<SceneData> _scenes = new List<SceneData>();
        private static readonly List<Action> _pending = new List<Action>();
        private static SceneData _active, _loading, _dontDestroy;
        private static int _nextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return _scenes.Count; } }

        internal static Scene sceneForNewObjects { get { return new Scene(_loading ?? _active ?? (_active = NewScene("Untitled"))); } }

        internal static void Reset()
        {
            _scenes.Clear(); _pending.Clear(); _active = _loading = _dontDestroy = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
        private static SceneData NewScene(string name)
        {
            var data = new SceneData { name = name, handle = ++_nextHandle, buildIndex = buildOrder.IndexOf(name), isLoaded = true };
            _scenes.Add(data);
            return data;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (_dontDestroy == null) { _dontDestroy = new SceneData { name = "DontDestroyOnLoad", handle = -1, buildIndex = -1, isLoaded = true }; }
            Move(root, _dontDestroy);
        }
        private static void Move(GameObject root, SceneData to)
        {
            root._scene.data?.roots.Remove(root);
            root._scene = new Scene(to);
            to.roots.Add(root);
        }

        public static Scene GetActiveScene() { return new Scene(_active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            _active = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneByName(string name) { return new Scene(_scenes.FirstOrDefault(s => s.name == name)); }
        public static Scene GetSceneAt(int index) { return new Scene(_scenes[index]); }
        /// <summary>
        /// A child object is silently left where it is in this stub, whereas Unity reports an error
        /// when the object passed is not a root.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go.transform.parent == null) Move(go, scene.data); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { _pending.Add(() => Load(sceneName, mode)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // progress is fixed at 0.9 from the moment of the call in this stub, whereas Unity's
            // value climbs from 0 while the scene loads.
            var op = new AsyncOperation { progress = 0.9f };
            Action step = null;
            step = () =>
            {
                if (!op.allowSceneActivation) { _pending.Add(step); return; }
                Load(sceneName, mode);
                op.Complete();
            };
            _pending.Add(step);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            _pending.Add(() => { Unload(scene.data); op.Complete(); });
            return op;
        }

        /// <summary>Carries out the loads and unloads asked for since the last frame.</summary>
        internal static void RunPending()
        {
            while (_pending.Count > 0)
            {
                Action[] now = _pending.ToArray();
                _pending.Clear();
                foreach (Action a in now) a();
                if (_pending.All(p => now.Contains(p))) break;
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in _scenes.ToArray()) Unload(s);
            }
            SceneData data = NewScene(sceneName);
            if (mode == LoadSceneMode.Single || _active == null) _active = data;
            _loading = data;
            PlayerLoop.BeginBatch();
            try
            {
                if (builders.TryGetValue(sceneName, out Action builder)) builder();
            }
            catch (Exception e) { PlayerLoop.Report(e); }
            finally
            {
                _loading = null;
                PlayerLoop.EndBatch();
            }
            Time.levelLoadTime = Time.time;
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        private static void Unload(SceneData data)
        {
            if (!_scenes.Contains(data)) return;
            foreach (GameObject root in data.roots.ToArray()) if (Object.IsAlive(root)) root.DestroyNow();
            data.isLoaded = false;
            _scenes.Remove(data);
            if (_active == data) _active = _scenes.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(data));
        }
    }
}
