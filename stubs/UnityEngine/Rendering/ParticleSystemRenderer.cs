// Stand-in for UnityEngine.ParticleSystemRenderer (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Draws a ParticleSystem's particles.</summary>
    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
    }
}
