/*
 * Each update counts down the interacting window, searches for the nearest interactable that
 * accepts the actor, keeps the button prompt in step with CanInteract, and then acts on an
 * interact press. The input, conversation and prompt behaviours are fetched in
 * AssignActorReferences and any of them may be null. Without input nothing fires, and without a
 * prompt behaviour nothing is shown.
 */
using UnityEngine;

/// <summary>
/// Finds the nearest interactable within reach that accepts this actor and, on the interact
/// button, uses it. The actor counts as interacting for a short time afterwards, which blocks
/// attacks, dodges and abilities. While it can interact, the interact button is prompted at the
/// interactable.
/// </summary>
public class Actor_Interaction : ActorBehaviour
{
    [SerializeField] private float _interactRadius = 1.5f;
    /// <summary>
    /// Seconds that interacting stays true after Interact. With 0.5 at 60 frames a second, it
    /// clears about 30 frames later.
    /// </summary>
    [SerializeField] private float _interactDuration = 0.5f;

    private Actor_Input _input;
    private Actor_Conversation _conversation;
    private Actor_ButtonPrompt _buttonPrompt;
    /// <summary>
    /// The prompt now shown. A new one is made if this is null or was destroyed elsewhere.
    /// </summary>
    private ButtonPrompt _interactPrompt;
    private float _interactTimer;

    public Interactable hoverInteractable { get; private set; }
    public bool interacting { get; private set; }
    public InteractionEvent interactEvent { get; private set; } = new InteractionEvent();

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Counted down before the search, so on the frame the timer runs out the actor can already
        // be prompted and interact again.
        if (interacting)
        {
            _interactTimer -= Time.deltaTime;
            if (_interactTimer <= 0f)
                interacting = false;
        }

        hoverInteractable = FindInteractable();

        UpdateButtonPrompt();

        // CanInteract makes sure hoverInteractable is not null here.
        if (CanInteract() && _input != null && _input.inputSystem_Character.interact.onDown)
            Interact(hoverInteractable);
    }

    private void UpdateButtonPrompt()
    {
        if (_buttonPrompt == null)
            return;

        if (CanInteract())
        {
            // uiOffset is in the interactable's local space and is turned into a world position.
            Vector3 position = hoverInteractable.transform.TransformPoint(hoverInteractable.uiOffset);
            if (_interactPrompt == null || _interactPrompt.destroyed)
            {
                _interactPrompt = new ButtonPrompt("Interact", ButtonPromptPriorityLevel.Interaction, "Character.Interact", position);
                _buttonPrompt.AddButtonPrompt(_interactPrompt);
            }
            _interactPrompt.UpdatePosition(position);
        }
        else if (_interactPrompt != null)
        {
            // Removed as soon as interacting starts or nothing is in reach.
            _interactPrompt.Destroy();
            _interactPrompt = null;
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        // Cleared so that a behaviour initialized again starts free.
        interacting = false;
        hoverInteractable = null;
    }

    /// <summary>
    /// True when something is in reach and the actor is free: not already interacting and not in
    /// a conversation that stops gameplay.
    /// </summary>
    public bool CanInteract()
    {
        if (interacting || hoverInteractable == null)
            return false;
        if (_conversation != null && _conversation.gameplayStopped)
            return false;
        return true;
    }

    public void Interact(Interactable interactable)
    {
        // CanInteract is not checked here. The event fires before InteractWith, so listeners see
        // the interaction first.
        interacting = true;
        _interactTimer = _interactDuration;
        interactEvent.Invoke(interactable);
        interactable.InteractWith(actor);
    }

    private Interactable FindInteractable()
    {
        Interactable nearest = null;
        float nearestDistance = Mathf.Infinity;
        // All layers and trigger colliders count. The collider or one of its parents must carry
        // the Interactable.
        foreach (Collider collider in Physics.OverlapSphere(actor.transform.position, _interactRadius, ~0, QueryTriggerInteraction.Collide))
        {
            Interactable interactable = collider.GetComponentInParent<Interactable>();
            if (interactable == null || !interactable.isActiveAndEnabled || !interactable.CanInteract(actor))
                continue;

            // Distance is measured to the interactable's root, not to its collider. Because the
            // test is strict less-than, the first one found wins a tie.
            float distance = Vector3.Distance(actor.transform.position, interactable.transform.position);
            if (distance < nearestDistance)
            {
                nearest = interactable;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
