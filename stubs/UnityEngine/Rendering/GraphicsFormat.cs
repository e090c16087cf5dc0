// Stand-in for UnityEngine.Experimental.Rendering.GraphicsFormat (outside code: Unity engine).
namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { None = 0, R8G8B8A8_UNorm = 8, R16G16B16A16_SFloat = 48 }
}
