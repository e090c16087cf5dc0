// Stand-in for UnityEngine.ParticleSystemRenderer (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Draws a ParticleSystem's particles.</summary>
    public class ParticleSystemRenderer : Renderer
    {
    }
}
