// Stand-in for UnityEngine.RaycastHit (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>What a ray or sweep hit: the collider, the point, the surface normal and the distance.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
