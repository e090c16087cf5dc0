// Stand-in for UnityEngine.Texture2D (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A 2D image; keeps its pixels.</summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels = new Color[0];

        private Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }

        public Color GetPixel(int x, int y) { return _pixels.Length == 0 ? Color.clear : _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
        public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }
        public void Apply() { }
    }
}
