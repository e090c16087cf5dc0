// Stand-in for UnityEngine.ControllerColliderHit (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A collider that CharacterController.Move ran into, as passed to OnControllerColliderHit.</summary>
    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }
    }
}
