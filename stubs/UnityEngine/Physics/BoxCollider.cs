// Stand-in for UnityEngine.BoxCollider (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A box collider: a local centre and size.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() { return BoxToWorld(center, size); }
    }
}
