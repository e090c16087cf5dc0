/*
 * Runs the same hop loop as the frog controller, but with a fixed jump height, speed and wait
 * length. It waits, hops away from the nearer of the first two players with a random turn, then
 * waits again once grounded. Its movement and yaw sources, labelled "Frog", are registered with
 * Actor_MovementSimple and rewritten each frame, so movement happens through that component.
 */
using UnityEngine;

public class Actor_MushroomMovementControl : ActorBehaviour
{
    [SerializeField]
    private float _jumpHeight;
    [SerializeField]
    private float _jumpSpeed;
    [SerializeField]
    private float _waitLength;
    [SerializeField]
    private CharControlEvents_Actor _characterControllerEvents;

    private Actor_MovementSimple _movementSimple;

    public enum  MushroomState
    {
        Waiting,
        Jumping,
    }

    private MushroomState _currentState = MushroomState.Waiting;

    /// <summary>
    /// Decremented every frame in both states. It holds either the wait length or the 0.1 second
    /// grace after a jump.
    /// </summary>
    private float _waitTimer;

    // MovementSource for other behaviors to use
    private MovementSource _movementSource;
    private RotationSource _rotationSource;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movementSimple = GetBehaviour<Actor_MovementSimple>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        
        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.UserInput, MovementSource.MotionType.Override, "Frog");
        _rotationSource = new RotationSource(Random.Range(0,360), RotationPriorityLevel.UserInput, "Frog", 16.0f);

        if (_movementSimple != null)
        {
            _movementSimple.movementGroup.AddMovementSource(_movementSource);
            _movementSimple.yawRotationGroup.AddRotationSource(_rotationSource);
        }
    }

    private bool _firstJump = true;
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        _waitTimer -= Time.deltaTime;

        switch (_currentState)
        {
            case MushroomState.Waiting:
                if (_movementSimple.onSlope)
                {
                    const float _slopeSpeed = 0.1f;
                    Vector3 slopeMovement = Vector3.down;
                    // The horizontal part of the contact normal, weighted by steepness and by 0.9,
                    // pushes the actor downhill. A flat normal of (0, 1, 0) adds nothing.
                    slopeMovement.x += (1.0f - _characterControllerEvents.hitNormal.y) * _characterControllerEvents.hitNormal.x * (1.0f - _slopeSpeed);
                    slopeMovement.z += (1.0f - _characterControllerEvents.hitNormal.y) * _characterControllerEvents.hitNormal.z * (1.0f - _slopeSpeed);
                    _movementSource.movement = slopeMovement;
                }
                else
                {
                    _movementSource.movement = Vector3.zero;
                }

                // A jump is held off while on a slope, even after the wait has elapsed.
                if (_waitTimer <= 0 && !_movementSimple.onSlope)
                {
                    Jump();
                }
                break;
            case MushroomState.Jumping:
                // Returns to waiting only once grounded and once the 0.1 second grace has passed,
                // so the takeoff frame cannot end the jump.
                if (_movementSimple.IsGrounded() && _waitTimer <= 0)
                {
                    
                    Wait();
                }
                break;
        }
    }

    private void Jump()
    {
        // With no players the state stays Waiting, and Jump is tried again on the next frame.
        if(Actor_Player.players.Count==0)
        {
            return;
        }
        Actor playerPosition = Actor_Player.players[0];
        float playerDistance = Vector3.Distance(actor.transform.position, playerPosition.transform.position);
        float distance = playerDistance;
        if(Actor_Player.players.Count>1)
        {
            Actor otherPlayerPosition = Actor_Player.players[1];
            float otherPlayerDistance = Vector3.Distance(actor.transform.position, otherPlayerPosition.transform.position);
            if(otherPlayerDistance<playerDistance)
            {
                playerPosition = otherPlayerPosition;
                distance = otherPlayerDistance;
            }
        }

        // Out of range it still enters Jumping without moving, which only restarts the wait after
        // the grace period.
        if(distance <15.0f)
        {
            if (_movementSimple != null)
            {
                _movementSimple.TryJump(_jumpHeight);
            }

            Vector3 delta = actor.transform.position - playerPosition.transform.position;
            delta.y = 0;
            delta = delta.normalized;

            // The angle points away from the player, plus a random whole number from -45 to 44
            // degrees. Example: a player due west gives 90°, and +20 turns the hop to 110°.
            float currentRotation = Mathf.Atan2(delta.x, delta.z)*Mathf.Rad2Deg;
            currentRotation += Random.Range(-45,45);
            
            delta = new Vector3(Mathf.Sin(currentRotation * Mathf.Deg2Rad),0,Mathf.Cos(currentRotation * Mathf.Deg2Rad));
            // The first hop picks a random flat direction instead.
            if (_firstJump)
            {
                _firstJump = false;
                delta = Random.onUnitSphere;
                delta.y = 0;
                delta = delta.normalized;
            }
            _movementSource.movement = delta * _jumpSpeed;

            _rotationSource.rotation = Mathf.Atan2(delta.x, delta.z)*Mathf.Rad2Deg;
        }
        _waitTimer = 0.1f;
        _currentState = MushroomState.Jumping;
    }

    private void Wait()
    {
        // Every wait here has the same length.
        _waitTimer = _waitLength;
        _currentState = MushroomState.Waiting;

        _movementSource.movement = Vector3.zero;
    }
}
