// Stand-in for UnityEngine.Light (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A light source; keeps its settings.</summary>
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
}
