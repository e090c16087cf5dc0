/*
 * Plays particle effects in response to events. Animation footstep events play the walk or run
 * foot effect, but only when the actor is grounded and the speed type matches.
 * Character-controller jump, small-land and big-land events play their effects. A transformation
 * event plays the transform effect when the transformation behaviour reports that its last use
 * wants particles. All listeners are added in AssignActorReferences, and each effect field is
 * null-checked before playing.
 */
using UnityEngine;

public class Actor_FX : ActorBehaviour
{
    [Header("Movement")]
    [SerializeField]
    private AnimEvents_Actor _animEvents;

    [SerializeField]
    private ParticleSystem _footLWalk;

    [SerializeField]
    private ParticleSystem _footRWalk;

    [SerializeField]
    private ParticleSystem _footLRun;

    [SerializeField]
    private ParticleSystem _footRRun;

    [SerializeField]
    private ParticleSystem _jump;

    [SerializeField]
    private ParticleSystem _smallLand;

    [SerializeField]
    private ParticleSystem _bigLand;

    [SerializeField]
    private ParticleSystem _transform;



    protected Actor_Movement _movement;

    protected Actor_Transformation _transformation;

    public override void AssignActorReferences(Actor newActor)
    {
        //Get references.
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();
        _transformation = GetBehaviour<Actor_Transformation>();


        //Add listeners.
        _animEvents.walkStepEvent.AddListener(WalkStepReceived);
        // The anim events, movement and transformation references are used here without null
        // checks, so each has to be present when references are assigned.
        _animEvents.runStepEvent.AddListener(RunStepReceived);


        _movement.customCharacterController.jumpEvent.AddListener(JumpReceived);
        _movement.customCharacterController.smallLandEvent.AddListener(SmallLandReceived);
        _movement.customCharacterController.bigLandEvent.AddListener(BigLandReceived);

        _transformation.transformationEvent.AddListener(TransformationReceived);
    }

    private void WalkStepReceived(Foot foot)
    {
        // A walk step plays only when grounded with the speed type at Walk, so walk-step events in
        // the air or at another speed produce no effect.
        if (_movement != null && _movement.IsGrounded() == true && _movement.movementSpeedType == Actor_Movement.MovementSpeedType.Walk)
        {
            if (foot == Foot.Left)
            {
                if (_footLWalk != null)
                {
                    _footLWalk.Play();
                }
            }
            else if (foot == Foot.Right)
            {
                if (_footRWalk != null)
                {
                    _footRWalk.Play();
                }
            }
        }
    }

    private void RunStepReceived(Foot foot)
    {
        // Run steps follow the same rule as walk steps, matched against Run.
        if (_movement != null && _movement.IsGrounded() == true && _movement.movementSpeedType == Actor_Movement.MovementSpeedType.Run)
        {
            if (foot == Foot.Left)
            {
                if (_footLRun != null)
                {
                    _footLRun.Play();
                }
            }
            else if (foot == Foot.Right)
            {
                if (_footRRun != null)
                {
                    _footRRun.Play();
                }
            }
        }
    }

    private void JumpReceived()
    {
        if (_jump != null)
        {
            _jump.Play();
        }
    }

    private void SmallLandReceived()
    {
        if (_smallLand != null)
        {
            _smallLand.Play();
        }
    }

    private void BigLandReceived()
    {
        if (_bigLand != null)
        {
            _bigLand.Play();
        }
    }

    private void TransformationReceived(Transformation transformation)
    {
        if (_transform != null)
        {
            // The particle flag is read from the transformation behaviour when the event arrives;
            // the event's argument is not consulted.
            if (_transformation.lastUseParticles)
            {
                _transform.Play();
            }
        }
    }
}
