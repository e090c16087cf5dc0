// Stand-in for UnityEngine.Rigidbody (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A body that keeps its velocity and, unless kinematic, moves by it each fixed step (see PhysicsLoop).</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
    }
}
