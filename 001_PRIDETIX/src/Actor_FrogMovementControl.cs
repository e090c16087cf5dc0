/*
 * Makes an actor hop away from the nearer of the first two players in a two-state loop: it waits,
 * jumps in a randomised direction, then waits again once grounded. A movement source and a yaw
 * rotation source are registered with Actor_MovementSimple and rewritten each frame, so that
 * component does the actual moving. Heights, speeds and wait times are each drawn from the x to y
 * range of a Vector2 field.
 */
using UnityEngine;

public class Actor_FrogMovementControl : ActorBehaviour
{
    [SerializeField]
    private Vector2 _jumpHeight;
    [SerializeField]
    private Vector2 _jumpSpeed;
    [SerializeField]
    private Vector2 _waitLength;
    [SerializeField]
    private CharControlEvents_Actor _characterControllerEvents;

    private Actor_MovementSimple _movementSimple;

    public enum FrogState
    {
        Waiting,
        Jumping,
    }

    private FrogState _currentState = FrogState.Waiting;

    /// <summary>
    /// Counts down every frame in both states. It holds either the wait length or a short grace
    /// period after a jump.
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
            case FrogState.Waiting:
                if (_movementSimple.onSlope)
                {
                    const float _slopeSpeed = 0.1f;
                    Vector3 slopeMovement = Vector3.down;
                    // Adds the horizontal part of the contact normal, weighted by its steepness,
                    // so the frog slides downhill. Example: a normal of (0.5, 0.866, 0) gives x =
                    // 0.134 × 0.5 × 0.9 ≈ 0.06, so the movement is (0.06, -1, 0).
                    slopeMovement.x += (1.0f - _characterControllerEvents.hitNormal.y) * _characterControllerEvents.hitNormal.x * (1.0f - _slopeSpeed);
                    slopeMovement.z += (1.0f - _characterControllerEvents.hitNormal.y) * _characterControllerEvents.hitNormal.z * (1.0f - _slopeSpeed);
                    _movementSource.movement = slopeMovement;
                }
                else
                {
                    _movementSource.movement = Vector3.zero;
                }

                // No jump starts on a slope, so the frog keeps sliding until it reaches flat
                // ground.
                if (_waitTimer <= 0 && !_movementSimple.onSlope)
                {
                    Jump();
                }
                break;
            case FrogState.Jumping:
                if (_movementSimple.IsGrounded() && _waitTimer <= 0)
                {
                    Wait();
                }
                break;
        }
    }

    private void Jump()
    {
        // With no players nothing changes and the state stays Waiting, so Jump is retried on the
        // next frame.
        if(Actor_Player.players.Count>0)
        {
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

            // Beyond 15 units the frog does not jump but still enters Jumping, so after the grace
            // period it simply waits again.
            if(distance <15.0f)
            {
                if (_movementSimple != null)
                {
                    _movementSimple.TryJump(GetRandomBetweenVector2(_jumpHeight));
                }

                Vector3 delta = actor.transform.position - playerPosition.transform.position;
                delta.y = 0;
                delta = delta.normalized;

                // The heading points away from the player and is turned by a random whole number
                // of degrees from -45 to 44. Example: a player on the -z side gives 0°, and +30
                // gives the direction (0.5, 0, 0.866).
                float currentRotation = Mathf.Atan2(delta.x, delta.z) * Mathf.Rad2Deg;
                currentRotation += Random.Range(-45,45);
                
                delta = new Vector3(Mathf.Sin(currentRotation * Mathf.Deg2Rad),0,Mathf.Cos(currentRotation * Mathf.Deg2Rad));
                // The first hop ignores the player and picks a random flat direction.
                if (_firstJump)
                {
                    _firstJump = false;
                    delta = Random.onUnitSphere;
                    delta.y = 0;
                    delta = delta.normalized;
                }
                _movementSource.movement = delta * GetRandomBetweenVector2(_jumpSpeed);

                _rotationSource.rotation = Mathf.Atan2(delta.x, delta.z) * Mathf.Rad2Deg;
            }
            // The 0.1 second grace gives the jump time to leave the ground before IsGrounded can
            // end the Jumping state.
            _waitTimer = 0.1f;
            _currentState = FrogState.Jumping;
        }
    }

    private void Wait()
    {
        _waitTimer = GetRandomBetweenVector2(_waitLength);
        _currentState = FrogState.Waiting;

        _movementSource.movement = Vector3.zero;
    }

    private float GetRandomBetweenVector2(Vector2 vector2)
    {
        return Random.Range(vector2.x, vector2.y);
    }
}
