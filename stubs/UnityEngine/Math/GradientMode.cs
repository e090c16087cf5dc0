// Stand-in for UnityEngine's GradientMode (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>How a Gradient goes from one key to the next.</summary>
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
        PerceptualBlend = 2
    }
}
