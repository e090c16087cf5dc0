/*
 * Animator state behaviour that, on entering its state, raises the ConversationAnimationEvents
 * event with the state's length. It skips animators without that component.
 */
using UnityEngine;

public class ToggleAdjustLayer : StateMachineBehaviour
{

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ConversationAnimationEvents conversationAnimationEvents = animator.GetComponent<ConversationAnimationEvents>();

        if (conversationAnimationEvents != null)
        {
            conversationAnimationEvents.conversationAnimStartEvent.Invoke(stateInfo.length);
        }
    }
}
