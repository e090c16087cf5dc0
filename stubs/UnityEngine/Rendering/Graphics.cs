// Stand-in for UnityEngine.Graphics (outside code: Unity engine). Nothing is drawn.
namespace UnityEngine
{
    /// <summary>Low-level drawing; a no-op here.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
