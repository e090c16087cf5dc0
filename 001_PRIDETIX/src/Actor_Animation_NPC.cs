/*
 * Drives NPC animator parameters on each update. The Talking bool follows the inherited
 * conversation state. An optional ThiccArmFix layer is faded in when a conversation animation
 * starts and faded out near its end. The layer weight is eased toward a target that
 * ConversationAnimationStarted raises and the countdown later drops back to 0.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_Animation_NPC : Actor_Animation
{
    [SerializeField]
    private bool _thiccArmFix;

    [SerializeField]
    private ConversationAnimationEvents _conversationAnimationEvents;
    float _targetThiccArmFixWeight;
    float _currentThiccArmFixWeight;
    float _thiccArmFixTimer;

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        if(_conversationAnimationEvents!=null)
        {
            _conversationAnimationEvents.conversationAnimStartEvent.AddListener(ConversationAnimationStarted);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        if(_animator!=null)
        {
            UpdateConversation();
            UpdateThiccArmFix();
        }
    }

    private void UpdateConversation()
    {
        if(_conversation==null)
        {
            _animator.SetBool("Talking",false);
            return;
        }
        _animator.SetBool("Talking", _conversation.conversing);
    }
    
    private void UpdateThiccArmFix()
    {
        if(_thiccArmFix)
        {
            if(_thiccArmFixTimer>=0)
            {
                _thiccArmFixTimer-=Time.deltaTime;
            }else
            {
                _targetThiccArmFixWeight = 0;
            }        
            // MoveTowards with a step of Time.deltaTime/0.2 covers the full 0 to 1 range in 0.2
            // seconds.
            _currentThiccArmFixWeight = Mathf.MoveTowards(_currentThiccArmFixWeight, _targetThiccArmFixWeight, Time.deltaTime/0.2f);
            _animator.SetLayerWeight("ThiccArmFix", _currentThiccArmFixWeight);
        }
    }

    private void ConversationAnimationStarted(float animationLength)
    {
        _targetThiccArmFixWeight = 1;
        // Example: for a 3 second animation the target stays at 1 for 2.2 seconds, then the weight
        // fades to 0 by about 2.4 seconds.
        _thiccArmFixTimer = animationLength-0.8f;
    }
}
