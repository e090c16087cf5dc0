// Stand-in for UnityEngine.MeshFilter (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Holds the mesh that the MeshRenderer draws; reading mesh makes the filter's own copy once.</summary>
    public class MeshFilter : Component
    {
        [SerializeField] private Mesh _sharedMesh;
        private bool _instanced;

        public Mesh mesh
        {
            get
            {
                if (!_instanced && _sharedMesh != null) _sharedMesh = Instantiate(_sharedMesh);
                if (_sharedMesh == null) _sharedMesh = new Mesh();
                _instanced = true;
                return _sharedMesh;
            }
            set { _sharedMesh = value; _instanced = true; }
        }
    }
}
