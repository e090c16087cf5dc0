using UnityEngine;

/// <summary>
/// Something in the world an actor can interact with (talk, pull a lever, open a door...).
/// Subclasses add what an interaction does and who may start it.
/// </summary>
public class Interactable : MonoBehaviour
{
    [SerializeField] private InteractableData _interactableData = default;
    [SerializeField] private Vector3 _uiOffset = Vector3.up;

    public InteractableData interactableData { get { return _interactableData; } }
    /// <summary>Where the prompt and marker sit, in this object's local space.</summary>
    public Vector3 uiOffset { get { return _uiOffset; } }

    /// <summary>
    /// Any actor may use an active interactable unless a subclass restricts it.
    /// </summary>
    public virtual bool CanInteract(Actor sourceActor)
    {
        return sourceActor != null && isActiveAndEnabled;
    }

    /// <summary>
    /// Runs the interaction when the actor may start it; answers whether it ran.
    /// </summary>
    public bool InteractWith(Actor sourceActor)
    {
        if (!CanInteract(sourceActor))
            return false;

        Interact(sourceActor);
        return true;
    }

    protected virtual void Interact(Actor sourceActor) { }
}
