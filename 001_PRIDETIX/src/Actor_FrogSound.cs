/*
 * Plays a one-shot FMOD jump sound at the actor's position whenever Actor_Movement reports that
 * the actor has left the ground.
 */
using UnityEngine;

public class Actor_FrogSound : ActorBehaviour
{

    protected void PlayFMODEventOneShot(string eventPath)
    {
        // An unset event path is skipped instead of being passed to FMOD.
        if(string.IsNullOrEmpty(eventPath)==false)
        {
            FMODUnity.RuntimeManager.PlayOneShot(eventPath, actor.transform.position);
        }
    }

    [FMODUnity.EventRef]
    [SerializeField]
    private string _jumpEvent;

    private Actor_Movement _movement;

    /// <summary>
    /// Starts false, so no sound plays until the actor has landed once. Landing itself is silent.
    /// </summary>
    private bool _grounded;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movement = GetBehaviour<Actor_Movement>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        //do jump detection
        if (_movement != null)
        {
            if (_grounded)
            {
                if (_movement.IsGrounded() == false)
                {
                    _grounded = false;
                    PlayFMODEventOneShot(_jumpEvent);
                }
            }
            else if (_movement.IsGrounded())
            {
                _grounded = true;
            }
        }
    }
}
