// Stand-in for UnityEngine's WeightedMode (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>Which tangent weights of a Keyframe are used.</summary>
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }
}
