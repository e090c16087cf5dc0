/*
 * Sets the animator's Offset float to a random value from 0 to 1 whenever this state is entered.
 */
using UnityEngine;

public class RandomOffset : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetFloat("Offset",Random.Range(0.0f,1.0f));
    }
}
