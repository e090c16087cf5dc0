// Stand-in for UnityEngine.Rendering.ShadowCastingMode (outside code: Unity engine).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
