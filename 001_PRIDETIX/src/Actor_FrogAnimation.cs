/*
 * Sets Jump and Land triggers on an assigned animator by watching the grounded state from
 * Actor_Movement. A cooldown holds off all checks after each jump.
 */
using UnityEngine;

public class Actor_FrogAnimation : ActorBehaviour
{

    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private float _cooldown;

    private Actor_Movement _movement;

    /// <summary>
    /// Starts false, so the first grounded frame after the cooldown fires Land.
    /// </summary>
    private bool _grounded;
    private float timer;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movement = GetBehaviour<Actor_Movement>();
        timer = _cooldown;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        if(_animator==null)
        {
            return;
        }

        if(timer>0)
        {
            timer-=Time.deltaTime;
            return;
        }

        if(_grounded)
        {
            if(!_movement.IsGrounded())
            {
                _grounded = false;
                _animator.SetTrigger("Jump");
                timer = _cooldown;
            }
        }else if(_movement.IsGrounded())
        {
            _grounded = true;
            _animator.SetTrigger("Land");
        }
    }

    /// <summary>
    /// Lets a spawner plug in an animator that was created at runtime.
    /// </summary>
    public void SetAnimator(Animator newAnimator)
    {
        _animator = newAnimator;
    }
}
