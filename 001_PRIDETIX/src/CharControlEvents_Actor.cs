/*
 * Stores the normal of the most recent controller hit whose point lies below the world height of
 * the controller's center, ignoring contacts at or above it.
 */
using UnityEngine;

public class CharControlEvents_Actor : MonoBehaviour
{
    [SerializeField] private CharacterController _characterController;

    public Vector3 hitNormal { get; private set; }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.point.y < transform.TransformPoint(_characterController.center).y)
        {
            hitNormal = hit.normal;
        }
    }
}
