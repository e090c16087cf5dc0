// Stand-in for UnityEngine.Texture2D (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A 2D image; keeps its pixels.</summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels = new Color[0];

        private Texture2D() { }
    }
}
