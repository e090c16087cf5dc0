// Stand-in for UnityEngine.Material (outside code: Unity engine). Keeps its shader and the values set
// on it by property name, and answers them back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader and its property values.</summary>
    public class Material : Object
    {
        [SerializeField] private Shader _shader;
        private ValueTable<float> _floats = new ValueTable<float>();
        private ValueTable<Color> _colors = new ValueTable<Color>();
        private ValueTable<Vector4> _vectors = new ValueTable<Vector4>();
        private ValueTable<Texture> _textures = new ValueTable<Texture>();
        private ValueTable<bool> _keywords = new ValueTable<bool>();

        private Material() { }
        public Material(Shader shader) { _shader = shader; }
        public Material(Material source)
        {
            _shader = source._shader;
            CopyPropertiesFromMaterial(source);
            name = source.name;
        }

        public Shader shader { get { return _shader; } set { _shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// True here for any name set on this material, even one its shader lacks; Unity's
        /// HasProperty checks only the shader.
        /// </summary>
        public bool HasProperty(string name)
        {
            return _floats.ContainsKey(name) || _colors.ContainsKey(name) || _vectors.ContainsKey(name) || _textures.ContainsKey(name)
                || (_shader != null && _shader.properties.Contains(name));
        }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { return _colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { return _textures.Get(name); }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            _floats = new ValueTable<float>(mat._floats);
            _colors = new ValueTable<Color>(mat._colors);
            _vectors = new ValueTable<Vector4>(mat._vectors);
            _textures = new ValueTable<Texture>(mat._textures);
            _keywords = new ValueTable<bool>(mat._keywords);
        }

        private IEnumerable<string> EnabledKeywords() { foreach (var k in _keywords) if (k.Value) yield return k.Key; }
    }
}
