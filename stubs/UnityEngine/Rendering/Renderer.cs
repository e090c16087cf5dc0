// Stand-in for UnityEngine.Renderer (outside code: Unity engine). Nothing is drawn: it keeps its
// materials; reading material(s) makes this renderer's own copies once, as Unity does.
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Draws an object with its materials.</summary>
    public class Renderer : Component
    {
        [SerializeField] private Material[] _sharedMaterials = new Material[0];
        private bool _instanced;
        private bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set { if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1]; _sharedMaterials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])_sharedMaterials.Clone(); } set { _sharedMaterials = (Material[])value.Clone(); _instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        /// <summary>Replaces the shared materials with this renderer's own copies, once.</summary>
        private void Instance()
        {
            if (_instanced) return;
            _instanced = true;
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                Material m = _sharedMaterials[i];
                if (m != null) _sharedMaterials[i] = new Material(m) { name = m.name + " (Instance)" };
            }
        }
    }
}
