// Stand-in for UnityEngine.Experimental.Rendering.DefaultFormat (outside code: Unity engine).
namespace UnityEngine.Experimental.Rendering
{
    public enum DefaultFormat { LDR, HDR, DepthStencil, Shadow, Video }
}
