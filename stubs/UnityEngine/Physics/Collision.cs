// Stand-in for UnityEngine.Collision (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>The other side of a collision, as passed to OnCollisionEnter.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }

        public Collider collider { get; }
    }
}
