// Stand-in for Technie.PhysicsCreator.HullPainter (outside code: Technie Collider Creator).
using UnityEngine;

namespace Technie.PhysicsCreator
{
    /// <summary>The component that marks an object whose colliders the tool generates.</summary>
    public class HullPainter : MonoBehaviour
    {
    }
}
