// Stand-in for UnityEngine.Collision (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>The other side of a collision, as passed to OnCollisionEnter.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }
}
