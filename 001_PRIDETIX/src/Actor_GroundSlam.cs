/*
 * Pulls an airborne actor onto the GroundSlammable it is hovering, calls that target's Slam, then
 * pops the actor upward. Other code sets or clears hoverSlammable. Each UpdateBehaviour polls the
 * alienAbility2 press and starts the slam coroutine only when a target is set and the actor is not
 * grounded. The coroutine registers a GroundSlam-priority movement source and moves the transform
 * along _slamCurve to the target. It then tears its own state down through StopGroundSlam before
 * zeroing fall speed and jumping. Starting a new slam or terminating the behaviour stops any
 * running routine and destroys the movement source first.
 */
using System.Collections;
using UnityEngine;

public class Actor_GroundSlam : ActorBehaviour
{
    public GroundSlammable hoverSlammable { get; private set; }

    [SerializeField] private AnimationCurve _slamCurve;
    
    private Actor_Movement _movement;
    private Actor_Input _input;

    /// <summary>
    /// Captured at slam start, so clearing or changing hoverSlammable mid-slam does not change the
    /// target being pulled toward.
    /// </summary>
    private GroundSlammable _currentSlammable;

    private IEnumerator _currentSlamRoutine;

    private MovementSource _slamMovementLateral;

    public void SetHoverSlammable(GroundSlammable newHoverSlammable)
    {
        hoverSlammable = newHoverSlammable;
    }

    public void ClearHoverSlammable()
    {
        hoverSlammable = null;
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        
        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        
        if (hoverSlammable != null)
        {
            if (_input != null)
            {
                if (_input.inputSystem_Character.alienAbility2.onDown)
                {
                    if (CanGroundSlam())
                    {
                        StartGroundSlam();
                    }
                }
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        StopGroundSlam();
    }

    /// <summary>
    /// Returns true when there is no movement behaviour or the controller reports not grounded, so
    /// slams can start only in the air.
    /// </summary>
    public bool CanGroundSlam()
    {
        if (_movement != null)
        {
            if (_movement.customCharacterController.grounded)
            {
                return false;
            }
        }

        return true;
    }

    private void StartGroundSlam()
    {
        // Stopping first means a repeated press restarts the slam instead of running two routines
        // or leaking a second movement source.
        StopGroundSlam();
        
        _currentSlammable = hoverSlammable;
        _currentSlamRoutine = GroundSlamRoutine();
        StartCoroutine(_currentSlamRoutine);
    }

    private void StopGroundSlam()
    {
        if (_currentSlamRoutine != null)
        {
            StopCoroutine(_currentSlamRoutine);
            _currentSlamRoutine = null;
        }
        
        if(_slamMovementLateral != null)
        {
            _slamMovementLateral.Destroy();
            _slamMovementLateral = null;
        }
        
        _currentSlammable = null;
    }

    private IEnumerator GroundSlamRoutine()
    {
        //  Lateral pull
        _slamMovementLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.GroundSlam, MovementSource.MotionType.Override, "GroundSlam Lat");
        if (_movement != null)
        {
            _movement.movementGroup.AddMovementSource(_slamMovementLateral);
        }
        
        Vector3 startingPosition = actor.transform.position;
        Vector3 targetPosition = _currentSlammable.transform.position;
        float distance = Vector3.Distance(startingPosition, targetPosition);
        float timer = 0f;
        while (timer < 1f)
        {
            // The timer advances as if covering 15 units per second, so the pull lasts about
            // distance / 15 seconds; a 30 unit pull takes about 2 s.
            timer += (Time.deltaTime / distance) * 15f;
            // LerpUnclamped lets curve values outside 0..1 overshoot the target or start behind
            // the starting point.
            actor.transform.position = Vector3.LerpUnclamped(startingPosition, targetPosition, _slamCurve.Evaluate(timer));
            
            yield return 0f;
        }
        
        _currentSlammable.Slam();
        
        //Destroy movement source
        StopGroundSlam();

        //give player float
        if (_movement != null)
        {
            _movement.customCharacterController.SetFallSpeed(0f); 
            _movement.Jump(10f);
        }
    }
}
