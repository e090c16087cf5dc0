// Stand-in for UnityEngine.CapsuleCollider (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A capsule collider along a local axis (direction 0 X, 1 Y, 2 Z).</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds WorldBounds() { return CapsuleToWorld(center, radius, height, direction); }
    }
}
