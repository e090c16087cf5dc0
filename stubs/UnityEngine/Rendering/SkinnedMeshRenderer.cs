// Stand-in for UnityEngine.SkinnedMeshRenderer (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Draws a mesh deformed by bones; keeps its mesh and local bounds.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh _sharedMesh;
        [SerializeField] private Bounds _localBounds;

        public Bounds localBounds { get { return _localBounds; } set { _localBounds = value; } }
    }
}
