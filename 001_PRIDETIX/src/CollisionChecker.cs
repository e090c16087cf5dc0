using System;
using UnityEngine;

/// <summary>
/// Reports each collider that touches this one (as a trigger or a solid contact), optionally only
/// those with the given tag.
/// </summary>
public class CollisionChecker : MonoBehaviour
{
    [SerializeField] private string _requiredTag;

    public event Action Collided;

    private void OnTriggerEnter(Collider other)
    {
        Check(other);
    }

    private void OnCollisionEnter(Collision collision)
    {
        Check(collision.collider);
    }

    private void Check(Collider other)
    {
        if (string.IsNullOrEmpty(_requiredTag) || other.CompareTag(_requiredTag))
            Collided?.Invoke();
    }
}
