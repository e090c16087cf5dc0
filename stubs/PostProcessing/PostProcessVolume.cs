// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume, PostProcessLayer and PostProcessManager (outside code: Unity Post Processing package).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>Applies a profile, globally or inside its colliders, with a weight.</summary>
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        [Range(0f, 1f)] public float weight = 1f;
        public float priority;

        private PostProcessProfile _internalProfile;

        /// <summary>An instance of the shared profile owned by this volume, made on first use.</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (_internalProfile == null)
                {
                    _internalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        foreach (PostProcessEffectSettings s in sharedProfile.settings) _internalProfile.settings.Add(Instantiate(s));
                    }
                }
                return _internalProfile;
            }
            set { _internalProfile = value; }
        }

        private void OnEnable() { PostProcessManager.instance.volumes.Add(this); }
        private void OnDisable() { PostProcessManager.instance.volumes.Remove(this); }
    }

    /// <summary>Sits on a camera and renders the volumes' effects.</summary>
    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }

        public Antialiasing antialiasingMode = Antialiasing.None;
    }

    /// <summary>Keeps the enabled volumes.</summary>
    public sealed class PostProcessManager
    {
        private static PostProcessManager _instance;
        public static PostProcessManager instance { get { return _instance ?? (_instance = new PostProcessManager()); } }

        internal readonly List<PostProcessVolume> volumes = new List<PostProcessVolume>();

        /// <summary>Fills results with the enabled volumes, highest priority last.</summary>
        public void GetActiveVolumes(PostProcessLayer layer, List<PostProcessVolume> results, bool skipDisabled = true, bool skipZeroWeight = true)
        {
            results.Clear();
            foreach (PostProcessVolume v in volumes)
            {
                if (v == null) continue;
                if (skipDisabled && !v.isActiveAndEnabled) continue;
                if (skipZeroWeight && v.weight <= 0f) continue;
                results.Add(v);
            }
            results.Sort((a, b) => a.priority.CompareTo(b.priority));
        }
    }
}
