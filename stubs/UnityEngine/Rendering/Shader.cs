// Stand-in for UnityEngine.Shader (outside code: Unity engine). Keeps the global values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader asset: its property names; and the global shader values.</summary>
    public class Shader : Object
    {
        private static readonly ValueTable<float> _globalFloats = new ValueTable<float>();
        private static readonly ValueTable<Color> _globalColors = new ValueTable<Color>();
        private static readonly ValueTable<Vector4> _globalVectors = new ValueTable<Vector4>();
        private static readonly ValueTable<Texture> _globalTextures = new ValueTable<Texture>();

        [SerializeField] private List<string> _properties = new List<string>();

        /// <summary>The property names the shader declares.</summary>
        internal List<string> properties { get { return _properties; } }

        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }

        public static void SetGlobalFloat(string name, float value) { _globalFloats[name] = value; }
        public static float GetGlobalFloat(string name) { return _globalFloats.Get(name); }
        public static void SetGlobalColor(string name, Color value) { _globalColors[name] = value; }
        public static Color GetGlobalColor(string name) { return _globalColors.Get(name); }
        public static void SetGlobalVector(string name, Vector4 value) { _globalVectors[name] = value; }
        public static Vector4 GetGlobalVector(string name) { return _globalVectors.Get(name); }
        public static void SetGlobalTexture(string name, Texture value) { _globalTextures[name] = value; }
        public static Texture GetGlobalTexture(string name) { return _globalTextures.Get(name); }
    }
}
