/*
 * Steers an enemy that uses Actor_MovementOld by writing, each update, to a lateral MovementSource
 * and a yaw RotationSource that it adds to the movement groups. A timer switches between chasing
 * and waiting phases. While chasing an aggro target, it runs in when too far and backs away when
 * too close, facing away as it goes. The inRange flag it exposes is read by the attack control.
 * LateralMovement runs before YawRotation because the yaw step reads inRange and _runningAway from
 * the same frame. An attack start faces the player and begins a waiting phase.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_EnemyMovementControl : ActorBehaviour
{
    [SerializeField] float _walkSpeed;
    [SerializeField] float _runSpeed;
    [SerializeField] Vector2 _targetRange;
    [SerializeField] Vector2 _chaseRange;
    [SerializeField] Vector2 _waitToChaseRange;
    [SerializeField] bool _runAway;

    Actor_MovementOld _movement;
    Actor_Enemy _enemy;
    Actor_Attack _attack;

    MovementSource _inputMovement;
    protected RotationSource _targetingRotSource;

    /// <summary>
    /// Decides each frame whether the yaw source follows the target.
    /// </summary>
    bool _targeting;

    bool _chasing;
    float _chaseTimer;

    /// <summary>
    /// Set while backing off during a chase. The next frame, LateralMovement faces the player and
    /// clears it, and sets it again only if the retreat goes on.
    /// </summary>
    bool _runningAway;

    public bool inRange { get; private set; }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_MovementOld>();
        _enemy = GetBehaviour<Actor_Enemy>();
        _attack = GetBehaviour<Actor_Attack>();

        if (_attack != null)
        {
            _attack.attackStartEvent.AddListener(AttackReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _targeting = true;

        // Override motion at user-input priority lets this source stand in for player input in the
        // lateral group.
        _inputMovement = new MovementSource(Vector3.zero, null, MovementPriorityLevel.UserInput, MovementSource.MotionType.Override, "AI Movement");
        if (_movement != null)
        {
            _movement.lateralMovementGroup.AddMovementSource(_inputMovement);
        }
        
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        LateralMovement();
        YawRotation();
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        _inputMovement.Destroy();
        _targetingRotSource.Destroy();
    }

    void LateralMovement()
    {
        // Reset every frame and set again only when an aggroed target is nearer than the outer
        // target range.
        inRange = false;

        // The timer starts at zero with _chasing false, so the first update begins a chase. After
        // that, chase and wait phases alternate with random lengths.
        _chaseTimer -= Time.deltaTime;
        if (_chaseTimer <= 0f)
        {
            if (_chasing)
            {
                _chasing = false;
                _chaseTimer = _waitToChaseRange.RandomBetween();
            }
            else
            {
                _chasing = true;
                _chaseTimer = _chaseRange.RandomBetween();
            }
        }

        if (_movement != null)
        {
            Vector3 movement = Vector3.zero;
            if (_enemy != null && _enemy.aggroed == true)
            {
                Vector3 directionToTarget = _enemy.aggroTarget.transform.position - actor.transform.position;
                directionToTarget.y = 0f;
                float distanceToTarget = directionToTarget.magnitude;
                directionToTarget /= distanceToTarget;

                if (_runningAway)
                {
                    FacePlayer();
                    _runningAway = false;
                }

                if (distanceToTarget > _targetRange.y)
                {
                    movement = directionToTarget * _runSpeed;
                }
                else if (distanceToTarget < _targetRange.x)
                {
                    movement = -directionToTarget * _runSpeed;
                    if (_chasing)
                    {
                        _runningAway = true;
                    }
                }
                else
                {
                    movement = Vector3.zero;
                }

                if (distanceToTarget < _targetRange.y)
                {
                    inRange = true;
                }
            }

            // During a waiting phase no movement is requested, whatever the distance.
            if (_chasing == false)
            {
                movement = Vector3.zero;
            }

            // Grounded movement ramps in between 0.1 and 0.4 s after landing: at 0.25 s the factor
            // is 0.5. In the air the target is approached at a slower rate of 5 per second with no
            // ramp.
            float movementLerp = Mathf.Clamp01(ExtraMath.Map(_movement.timeSinceLand, 0.1f, 0.4f, 0f, 1f));
            if (_movement.characterController.isGrounded)
            {
                _inputMovement.movement = Vector3.Lerp(_inputMovement.movement, movement, Time.deltaTime * 16f) * movementLerp;
            }
            else
            {
                _inputMovement.movement = Vector3.Lerp(_inputMovement.movement, movement, Time.deltaTime * 5f);
            }

            float moveMagnitude = _inputMovement.movement.magnitude;

            // The speed type follows the smoothed speed with a 0.05 margin. With walk 2 and run 5:
            // below 1.95 is idle, below 4.95 is walk, and anything else is run.
            if (moveMagnitude < _walkSpeed - 0.05f)
            {
                _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Idle);
            }
            else if (moveMagnitude < _runSpeed - 0.05f)
            {
                _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Walk);
            }
            else
            {
                _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Run);
            }
        }
    }

    void YawRotation()
    {
        Vector3 targetVector = actor.transform.forward;
        if (_enemy != null && _enemy.aggroed == true)
        {
            targetVector = (_enemy.aggroTarget.transform.position - actor.transform.position).normalized;
        }

        // The target is followed only while chasing and outside range and not attacking, but
        // always while retreating, when the source faces the opposite way.
        _targeting = _chasing;
        if (inRange)
        {
            _targeting = false;
        }

        if (_attack != null && _attack.attacking)
        {
            _targeting = false;
        }

        if (_runningAway)
        {
            _targeting = true;
        }

        float targetHeading = Mathf.Atan2(targetVector.x, targetVector.z) * Mathf.Rad2Deg;

        // The rotation source is created on first use, here or in FacePlayer, and is added to the
        // yaw group once.
        if (_targetingRotSource == null)
        {
            _targetingRotSource = new RotationSource(targetHeading, RotationPriorityLevel.Targeting, "Enemy Targeting", 12f);
            _movement.yawRotationGroup.AddRotationSource(_targetingRotSource);
        }
        else
        {
            if (_targeting == true)
            {
                if (_runningAway)
                {
                    _targetingRotSource.rotation = targetHeading + 180f;
                }
                else
                {
                    _targetingRotSource.rotation = targetHeading;
                }
            }
        }
    }

    /// <summary>
    /// Starting an attack snaps facing to the player and begins a waiting phase, so the enemy stays
    /// put after it attacks.
    /// </summary>
    void AttackReceived(Attack attack)
    {
        FacePlayer();
        _chasing = false;
        _chaseTimer = _waitToChaseRange.RandomBetween();
    }

    /// <summary>
    /// Sets the heading toward the player even when _targeting is false. With no aggro it keeps the
    /// current forward direction.
    /// </summary>
    void FacePlayer()
    {
        Vector3 targetVector = actor.transform.forward;
        if (_enemy != null && _enemy.aggroed == true)
        {
            targetVector = (_enemy.aggroTarget.transform.position - actor.transform.position).normalized;
        }

        float targetHeading = Mathf.Atan2(targetVector.x, targetVector.z) * Mathf.Rad2Deg;

        if (_targetingRotSource == null)
        {
            _targetingRotSource = new RotationSource(targetHeading, RotationPriorityLevel.Targeting, "Enemy Targeting", 12f);
            _movement.yawRotationGroup.AddRotationSource(_targetingRotSource);
        }
        else
        {
            _targetingRotSource.rotation = targetHeading;
        }
    }
}
