/*
 * Each interaction spawns a new instance of the conversation prefab and starts that instance's
 * Conversation with the interacting actor. Non-lead players cannot interact, and actors that are
 * not players fall through to the base check.
 */
using UnityEngine;

public class Interactable_Talk : Interactable
{
    [SerializeField] private GameObject _conversationPrefab = default;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        GameObject instance = Instantiate(_conversationPrefab);
        instance.GetComponent<Conversation>().StartConversation(sourceActor);
    }

    public override bool CanInteract(Actor sourceActor)
    {
        Actor_Player actorPlayer = sourceActor.GetBehaviour<Actor_Player>();
        if (actorPlayer != null && !actorPlayer.isLeadPlayer)
            return false;

        return base.CanInteract(sourceActor);
    }
}
