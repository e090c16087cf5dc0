/*
 * Base enemy movement AI. Each update it caches the horizontal distance, yaw angle and flat
 * direction to Actor_Enemy's aggro target, plus a ledge check. It then eases a MovementSource and
 * a RotationSource toward _targetMoveDirection and _targetRotation. Those targets are set through
 * MoveTowardsTarget, HoverAroundTarget, StopMoving and the rotation setters, and ChangeState keeps
 * at most one coroutine state running. InitializeBehaviour registers the sources with
 * Actor_Movement, which needs _movement already set by AssignActorReferences, and
 * TerminateBehaviour destroys them. Shock-stun hits from other enemies draw a line to their
 * source, and PropagateShockStun spreads a one-point electric stun to nearby enemies.
 */
using System.Collections;
using UnityEngine;

public class Actor_EnemyAI_Base : ActorBehaviour
{
    /// <summary>
    /// Largest yaw offset, in degrees, that wiggly movement applies to the heading.
    /// </summary>
    [SerializeField] protected float _wiggleStrength = 75f;
    [SerializeField] protected float _wiggleFrequency = 1f;
    [SerializeField] protected float _runSpeed;
    /// <summary>
    /// Degrees per second the rotation source turns toward _targetRotation.
    /// </summary>
    [SerializeField] private float _rotateTowardsPlayerSpeed = 12f;

    [SerializeField] private bool _canBeShockStunned;
    [SerializeField] protected ParticleSystem _shockStunFX;
    [SerializeField] protected LineRenderer _shockPropagateFX;

    protected string _stateName;

    //Cached Behaviour References
    protected Actor_Enemy _enemy;
    protected Actor_Movement _movement;
    protected Actor_Attack _attack;
    protected Actor_HealthAndDeath _healthAndDeath;
    protected Actor_Enemy_VO _enemyVO;

    protected MovementSource _movementSource;
    protected RotationSource _rotationSource;

    //State machine routine
    protected IEnumerator _currentStateRoutine;

    //Collected frame by frame
    //Get distance to target
    protected float _distanceToTarget;
    protected float _angleToTarget;
    protected Vector3 _directionToTarget;

    protected PRIDETIX.Common.Utility.Perlin _perlin;
    protected float _perlinOffset;

    protected Vector3 _targetMoveDirection;
    protected Vector3 _moveDirectionVelocity;

    protected bool _aboutToWalkOffLedge;

    protected float _targetRotation;

    /// <summary>
    /// Moves toward -1 by frame time each update; the enemy counts as shock-stunned only while it
    /// is above zero.
    /// </summary>
    protected float _shockStunTimer;
    public bool shockStunned { get { return _shockStunTimer > 0; } }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _enemy = GetBehaviour<Actor_Enemy>();
        _movement = GetBehaviour<Actor_Movement>();
        _attack = GetBehaviour<Actor_Attack>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _enemyVO = GetBehaviour<Actor_Enemy_VO>();

        if (_healthAndDeath != null)
        {
            _healthAndDeath.damageEvent.AddListener(DamageReceived);
        }

        if (_enemy != null)
        {
            _enemy.gainAggroEvent.AddListener(GainAggroReceived);
            _enemy.loseAggroEvent.AddListener(LoseAggroReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // The movement source starts with zero movement and overrides motion at user-input
        // priority; the rotation source starts at the actor's current yaw.
        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.UserInput, MovementSource.MotionType.Override, "AI Movement");
        _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.UserInput, "AI Movement", 10f);
        if (_movement != null)
        {
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }

        _perlin = new PRIDETIX.Common.Utility.Perlin();
        // A random offset into the noise so different enemies don't wiggle in step.
        _perlinOffset = UnityEngine.Random.Range(0f, 1000f);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        _distanceToTarget = GetDistanceToTarget();
        _angleToTarget = GetAngleToTarget();
        _directionToTarget = GetDirectionToTarget();
        _aboutToWalkOffLedge = AboutToWalkOffLedge();

        // If any player's conversation has stopped gameplay, the enemy goes idle. Its movement
        // eases to zero over roughly 0.1 s, and its rotation is held where it is.
        bool conversationStopsGameplay = false;
        foreach (Actor player in Actor_Player.players)
        {
            Actor_Conversation conversation = player.GetBehaviour<Actor_Conversation>();
            if (conversation != null && conversation.gameplayStopped) 
            { 
                conversationStopsGameplay = true; 
                break; 
            }
        }
        if (conversationStopsGameplay)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
            _movementSource.movement = Vector3.SmoothDamp(_movementSource.movement, Vector3.zero, ref _moveDirectionVelocity, 0.1f);
        }
        else
        {
            // Turns at most _rotateTowardsPlayerSpeed degrees per second, taking the shorter way
            // around the circle.
            _rotationSource.rotation = Mathf.MoveTowardsAngle(_rotationSource.rotation, _targetRotation, _rotateTowardsPlayerSpeed * Time.deltaTime);
            _movementSource.movement = Vector3.SmoothDamp(_movementSource.movement, _targetMoveDirection, ref _moveDirectionVelocity, 0.1f);
        }

        _shockStunTimer = Mathf.MoveTowards(_shockStunTimer, -1, Time.deltaTime);
        if (_shockStunFX != null)
        {
            if (shockStunned)
            {
                if (!_shockStunFX.isPlaying)
                {
                    _shockStunFX.Play();
                }
            }
            else
            {
                if (_shockStunFX.isPlaying)
                {
                    _shockStunFX.Stop();
                }
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }

    /// <summary>
    /// Stops the running state before starting the new one, so two state coroutines never run
    /// together.
    /// </summary>
    protected virtual void ChangeState(IEnumerator newState)
    {
        StopCurrentState();
        _currentStateRoutine = newState;
        _stateName = newState.ToString();
        StartCoroutine(newState);
    }

    protected virtual void StopCurrentState()
    {
        if (_currentStateRoutine != null)
        {
            StopCoroutine(_currentStateRoutine);
        }
        _currentStateRoutine = null;
    }

    /// <summary>
    /// Sets the move vector toward the target at the given speed and faces along it. Near a ledge
    /// it stops moving but still turns to face the target.
    /// </summary>
    protected virtual void MoveTowardsTarget(float speed, bool dontClump = false, bool wigglyMovement = false)
    {
        //Check for ledges and do not move towards target if off a ledge
        if (_aboutToWalkOffLedge)
        {
            _targetMoveDirection = Vector3.zero;
            _targetRotation = Mathf.Atan2(_directionToTarget.x, _directionToTarget.z) * Mathf.Rad2Deg;
            return;
        }

        //Move towards target
        Vector3 direction = _directionToTarget;

        //Steer away from other enemies to avoid clumping
        if (dontClump)
        {
            // Each other enemy within 5 units on the Actor layer pushes the heading away from
            // itself. The ExtraMath.Map weight is clamped to 0..1 and scaled by 1.25, so one
            // neighbour adds at most 1.25 before the heading is renormalized.
            foreach (Collider collider in Physics.OverlapSphere(actor.transform.position, 5f, 1 << LayerMask.NameToLayer("Actor")))
            {
                Actor otherActor = collider.GetComponent<Actor>();
                if (otherActor != null)
                {
                    Actor_Enemy otherEnemy = otherActor.GetBehaviour<Actor_Enemy>();
                    if (otherEnemy != null && otherEnemy != _enemy)
                    {
                        Vector3 fromThisToOther = otherEnemy.transform.position - transform.position;
                        float dist = fromThisToOther.magnitude;
                        fromThisToOther /= dist;

                        Vector3 apply = fromThisToOther;
                        apply *= Mathf.Clamp01(PRIDETIX.Common.Utility.ExtraMath.Map(dist, 0f, 3f, 3f, 0f)) * 1.25f;

                        direction -= apply;
                    }
                }
            }
        }

        direction = direction.normalized;

        //Wiggly movement
        if (wigglyMovement)
        {
            // Noise times 2, clamped to -1..1, times _wiggleStrength gives a yaw offset. With the
            // default 75, the heading swings at most 75 degrees either way.
            float wiggle = _perlin.Noise(Time.time * _wiggleFrequency + _perlinOffset) * 2f;
            wiggle = Mathf.Clamp(wiggle, -1f, 1f);
            wiggle *= _wiggleStrength;

            direction = Quaternion.Euler(0f, wiggle, 0f) * direction;
        }

        direction *= speed;

        _targetMoveDirection = direction;

        // Rotation follows the final vector, so clump steering and wiggle also turn the enemy.
        _targetRotation = (Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Casts small spheres 10 units down from 3 units above the actor, at 1.5 and 3 units ahead. It
    /// returns true if the actor is more than 2 above the near ground, or the near ground is more
    /// than 2 above the far ground. A missed cast leaves negative infinity, so a drop beyond reach
    /// counts as a ledge. E.g. actor at y 0, near hit 0, far hit -3: 0 - (-3) = 3 &gt; 2, so true.
    /// </summary>
    protected virtual bool AboutToWalkOffLedge()
    {
        float unsafeDist = 2;
        Vector3 safePos = actor.transform.position + (Vector3.up * 3) + (actor.transform.forward * 1.5f);
        Vector3 unsafeDetectPos = actor.transform.position + (Vector3.up * 3) + (actor.transform.forward * 3f);

        float safeHeight = float.NegativeInfinity;
        float unsafeHeight = float.NegativeInfinity;

        float radius = 0.1f;

        Vector3 dir = Vector3.down;
        float dist = 10;
        int layerMask = (1 << LayerMask.NameToLayer("Ground"));

        RaycastHit hit;

        if (Physics.SphereCast(safePos, radius, dir, out hit, dist, layerMask))
        {
            safeHeight = hit.point.y;
        }

        if (Physics.SphereCast(unsafeDetectPos, radius, dir, out hit, dist, layerMask))
        {
            unsafeHeight = hit.point.y;
        }

        if (base.transform.position.y - safeHeight > unsafeDist)
        {
            return true;
        }

        if (safeHeight - unsafeHeight > unsafeDist)
        {
            return true;
        }

        return false;
    }

    protected virtual void StopMoving()
    {
        _targetMoveDirection = Vector3.zero;
    }

    /// <summary>
    /// Steers toward a point on a circle around the target. _angleToTarget + 180 points from the
    /// target back at this enemy, plus a noise wiggle divided by distance, so it grows as the enemy
    /// closes in. The circle's radius is the current distance moved at most 1 unit toward radius,
    /// e.g. distance 10 and radius 6 give 9. The vector isn't normalized, so speed is the gap to
    /// the point times _runSpeed.
    /// </summary>
    protected virtual void HoverAroundTarget(float radius)
    {
        if (_enemy.aggroed)
        {
            float wiggle = _perlin.Noise(Time.time * 0.2f + _perlinOffset) * 250;
            wiggle = wiggle / _distanceToTarget;

            float angle = _angleToTarget + 180 + wiggle;

            float dist = _distanceToTarget;
            dist = Mathf.MoveTowards(dist, radius, 1f);

            Vector3 target = Vector3.zero;
            target.x = Mathf.Sin(angle * Mathf.Deg2Rad);
            target.z = Mathf.Cos(angle * Mathf.Deg2Rad);
            target *= dist;
            target += _enemy.aggroTarget.transform.position;

            Vector3 direction = target - actor.transform.position;
            direction.y = 0;
            _targetMoveDirection = direction * _runSpeed;

            PRIDETIX.Common.Utility.DebugExtension.DebugPoint(target, Color.red, 1, 0, true);
        }
        else
        {
            StopMoving();
        }
    }

    /// <summary>
    /// Yaw in degrees from this enemy toward the target; with no target, the actor's current facing
    /// yaw.
    /// </summary>
    protected virtual float GetAngleToTarget()
    {
        Vector3 direction = actor.transform.forward;
        if (_enemy != null && _enemy.aggroed)
        {
            direction = (_enemy.aggroTarget.transform.position - actor.transform.position).normalized;
        }

        return (Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// Flattened to the ground plane and normalized; with no target, the actor's forward vector.
    /// </summary>
    protected virtual Vector3 GetDirectionToTarget()
    {
        Vector3 direction = actor.transform.forward;
        if (_enemy != null && _enemy.aggroed)
        {
            direction = _enemy.aggroTarget.transform.position - actor.transform.position;
            direction.y = 0;
            direction = direction.normalized;
        }
        return direction;
    }

    /// <summary>
    /// Horizontal distance only, ignoring height; 0 when not aggroed.
    /// </summary>
    protected virtual float GetDistanceToTarget()
    {
        if (_enemy != null && _enemy.aggroed)
        {
            Vector3 offsetToTarget = _enemy.aggroTarget.transform.position - actor.transform.position;
            offsetToTarget.y = 0;
            return offsetToTarget.magnitude;
        }
        return 0;
    }

    public virtual void SetTargetRotation(float newRotation)
    {
        _targetRotation = newRotation;
    }

    public virtual void AddToTargetRotation(float amount)
    {
        _targetRotation += amount;
    }

    /// <summary>
    /// A shock-stun hit whose source is another enemy AI draws the propagation line between the
    /// two.
    /// </summary>
    protected virtual void DamageReceived(DamageInfo damageInfo)
    {
        if (damageInfo.shockStun &&
            damageInfo.source != null &&
            damageInfo.source.GetBehaviour<Actor_EnemyAI_Base>() != null)
        {
            StartCoroutine(ShockLineRendererRoutine(damageInfo.source));
        }
    }

    /// <summary>
    /// Refreshes the cached values at once, so code reacting to the new target before the next
    /// update doesn't use values from the old one.
    /// </summary>
    public virtual void GainAggroReceived(Actor aggroTarget)
    {
        _distanceToTarget = GetDistanceToTarget();
        _angleToTarget = GetAngleToTarget();
        _directionToTarget = GetDirectionToTarget();
        _aboutToWalkOffLedge = AboutToWalkOffLedge();
    }

    public virtual void LoseAggroReceived(Actor aggroTarget)
    {

    }

    protected virtual void PropagateShockStun(DamageInfo shockDamage)
    {
        StartCoroutine(PropagateShockStunRoutine(shockDamage));
    }

    /// <summary>
    /// Runs about 0.333 s, because the timer gains deltaTime / length each frame until it reaches
    /// 1. It redraws the line one unit above each actor every frame. If the source becomes null,
    /// the far end keeps its previous value.
    /// </summary>
    protected virtual IEnumerator ShockLineRendererRoutine(Actor sourceActor)
    {
        if (_shockPropagateFX != null)
        {
            float timer = 0f;
            float length = 0.333f;

            _shockPropagateFX.enabled = true;
            Vector3[] positions = new Vector3[2];
            while (timer < 1f)
            {
                positions[0] = actor.transform.position + Vector3.up;

                if (sourceActor != null)
                {
                    positions[1] = sourceActor.transform.position + Vector3.up;
                }

                _shockPropagateFX.SetPositions(positions);

                timer += Time.deltaTime / length;

                yield return 0;
            }
            _shockPropagateFX.enabled = false;
        }
    }

    /// <summary>
    /// After 0.1 s, it finds hitboxes within 5 units whose actor has this AI and isn't already
    /// shock-stunned. Each gets 1 point of electric shock-stun damage, sourced from this actor and
    /// keeping the original crit and team.
    /// </summary>
    protected virtual IEnumerator PropagateShockStunRoutine(DamageInfo shockDamage)
    {
        yield return new WaitForSeconds(0.1f);
        foreach (Collider collider in Physics.OverlapSphere(actor.transform.position, 5f, 1 << LayerMask.NameToLayer("Hitbox")))
        {
            HitboxCollider hitbox = collider.GetComponent<HitboxCollider>();
            if (hitbox != null)
            {
                HitboxRoot root = hitbox.root;
                if (root != null)
                {
                    Actor parentActor = root.parentActor;
                    if (parentActor != null)
                    {
                        Actor_EnemyAI_Base enemyAI = parentActor.GetBehaviour<Actor_EnemyAI_Base>();
                        if (enemyAI != null && !enemyAI.shockStunned)
                        {
                            DamageInfo shockStunDamage = new DamageInfo()
                            {
                                amount = 1,
                                crit = shockDamage.crit,
                                damageTeam = shockDamage.damageTeam,
                                damageType = DamageType.Electric,
                                directionalModifierApplied = false,
                                force = Vector3.zero,
                                shockStun = true,
                                source = actor
                            };

                            hitbox.Hit(shockStunDamage);
                        }
                    }
                }
            }
        }
    }
}
