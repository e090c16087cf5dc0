// Stand-in for UnityEngine.Video.VideoClip (outside code: Unity engine).
namespace UnityEngine.Video
{
    /// <summary>A video asset: its length in seconds and its size.</summary>
    public class VideoClip : Object
    {
        [SerializeField] private double _length;
        [SerializeField] private uint _width;
        [SerializeField] private uint _height;

        public double length { get { return _length; } set { _length = value; } }
    }
}
