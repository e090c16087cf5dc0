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

        public static void SetGlobalFloat(string name, float value) { _globalFloats[name] = value; }
    }
}
