// Stand-in for UnityEngine.RenderTexture (outside code: Unity engine).
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    /// <summary>A texture that a camera renders into; keeps its size and depth.</summary>
    public class RenderTexture : Texture
    {
        private bool _created;

        private RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, DefaultFormat format) : this(width, height, depth)
        {
            graphicsFormat = format == DefaultFormat.HDR ? GraphicsFormat.R16G16B16A16_SFloat : GraphicsFormat.R8G8B8A8_UNorm;
        }

        public int depth { get; set; }
        public GraphicsFormat graphicsFormat { get; set; } = GraphicsFormat.R8G8B8A8_UNorm;
        public void Release() { _created = false; }
    }
}
