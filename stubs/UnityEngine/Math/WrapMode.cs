// Stand-in for UnityEngine's WrapMode (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>How a curve or animation behaves before its first and after its last key.</summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }
}
