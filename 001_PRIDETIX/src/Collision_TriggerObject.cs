using UnityEngine;

/// <summary>
/// An object that triggers once when it touches a collider (as a trigger or a solid contact), optionally
/// only one with the given tag. Subclasses add to Trigger; the base hides the object if asked to.
/// </summary>
public class Collision_TriggerObject : MonoBehaviour
{
    [SerializeField] private string _requiredTag;
    [SerializeField] private bool _disableOnTrigger = true;

    public bool triggered { get; private set; }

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
        if (triggered || (!string.IsNullOrEmpty(_requiredTag) && !other.CompareTag(_requiredTag)))
            return;

        Trigger();
    }

    public virtual void Trigger()
    {
        triggered = true;

        if (_disableOnTrigger)
            gameObject.SetActive(false);
    }
}
