// Stand-in for UnityEngine.MeshRenderer (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Draws the mesh of the object's MeshFilter.</summary>
    public class MeshRenderer : Renderer
    {
    }
}
