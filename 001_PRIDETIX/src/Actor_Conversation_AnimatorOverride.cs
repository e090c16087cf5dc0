/*
 * Swaps the actor's animator to a conversation override controller while a conversation runs, then
 * puts the earlier controller back when it stops. The earlier controller is cached when references
 * are assigned, so that step has to run before the first StartConversation.
 */
using UnityEngine;

public class Actor_Conversation_AnimatorOverride : Actor_Conversation
{
    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private AnimatorOverrideController _conversationOverride;

    private RuntimeAnimatorController _baseAnimator;

    public AnimatorOverrideController aoc { get { return _conversationOverride; } }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        // Cached before any override is applied, so StopConversation returns the animator to this
        // controller and not to the override.
        _baseAnimator = _animator.runtimeAnimatorController;
    }

    public override void StartConversation(Conversation conversation)
    {
        //Apply the conversation override.
        _animator.runtimeAnimatorController = _conversationOverride;

        base.StartConversation(conversation);
    }

    public override void StopConversation()
    {
        //Set back the base animator.
        _animator.runtimeAnimatorController = _baseAnimator;

        base.StopConversation();
    }
}
