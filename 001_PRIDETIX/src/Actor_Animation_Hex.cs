/*
 * Animates the Hex enemy. An attack that carries an Attack_CustomAnimation component runs a timed
 * coroutine that steps an animator integer through phases. Other attacks produce no animation,
 * because the base attack handler is not called. Lines spoken by this character swap clips into
 * the conversation behaviour's override controller.
 */
using System.Collections;
using UnityEngine;

public class Actor_Animation_Hex : Actor_Animation_Enemy
{
    Attack_CustomAnimation _customAnim;
    IEnumerator _routine;

    Actor_Conversation _conversation;
    int _conversationClipIndex;

    /// <summary>
    /// Does not call the base, so the enemy's override controller is never cloned or assigned; it
    /// only hooks up references and flags the behaviour as initialized.
    /// </summary>
    public override void InitializeBehaviour(Actor newActor)
    {
        AssignActorReferences(newActor);
        initialized = true;
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _conversation = GetBehaviour<Actor_Conversation>();
        if (_conversation != null)
        {
            _conversation.conversationActionEvent.AddListener(ConversationActionReceived);
        }
    }

    protected override void PlayAttack(Attack attack)
    {
        Attack_CustomAnimation customAnim = attack.GetComponent<Attack_CustomAnimation>();
        if (customAnim != null)
        {
            _customAnim = customAnim;
            // A new attack stops the running routine, so the earlier routine can't reset the
            // parameter partway through the new sequence.
            if (_routine != null)
            {
                StopCoroutine(_routine);
            }

            _routine = AttackAnimationRoutine();
            StartCoroutine(_routine);
        }
    }

    IEnumerator AttackAnimationRoutine()
    {
        _animator.SetTrigger("Attack");

        _animator.SetInteger(_customAnim.parameter, 1);

        // Phase 1 lasts range.x seconds and phase 2 lasts range.y minus range.x; a range of (0.5,
        // 1.2) gives 0.5 s and then 0.7 s before the parameter returns to 0. Both waits use scaled
        // time.
        yield return new WaitForSeconds(_customAnim.attackRange.range.x);

        _animator.SetInteger(_customAnim.parameter, 2);

        yield return new WaitForSeconds(_customAnim.attackRange.range.y - _customAnim.attackRange.range.x);

        _animator.SetInteger(_customAnim.parameter, 0);

        _routine = null;
    }

    protected virtual void ConversationActionReceived(ConversationAction action)
    {
        if (action is ConAct_Speak)
        {
            ConAct_Speak speakAction = (ConAct_Speak)action;

            // Reacts only to lines spoken by this actor's own character that carry a clip.
            if (speakAction.speakerAnimationClip != null && _conversation.characterData == speakAction.characterData)
            {
                // Alternates between Conversation_Base0 and Conversation_Base1, like the attack
                // slots, and writes into the conversation behaviour's controller; that behaviour
                // must be an Actor_Conversation_AnimatorOverride.
                _conversationClipIndex = _conversationClipIndex == 0 ? 1 : 0;
                (_conversation as Actor_Conversation_AnimatorOverride).aoc["Conversation_Base" + _conversationClipIndex] = speakAction.speakerAnimationClip;

                _animator.SetInteger("ConversationIndex", _conversationClipIndex);
                _animator.SetTrigger("Conversation");
                _animator.SetBool("ConversationLoop", speakAction.loopAnim);
            }
        }
    }
}
