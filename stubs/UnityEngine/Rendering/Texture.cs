// Stand-in for UnityEngine.Texture (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>An image asset: its size and sampling settings.</summary>
    public class Texture : Object
    {
        [SerializeField] private int _width;
        [SerializeField] private int _height;

        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
}
