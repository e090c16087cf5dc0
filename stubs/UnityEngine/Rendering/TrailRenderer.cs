// Stand-in for UnityEngine.TrailRenderer (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Draws a trail behind a moving object; keeps its settings.</summary>
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
