/*
 * Runs a basic melee enemy as a coroutine state machine. Each State_ method times itself and
 * passes control on with ChangeState, while damage and aggro changes from the base class, or a
 * GrapplingPoint event, can switch state from outside. The enemy pauses, approaches, winds up and
 * strikes once inside the outer attack radius, then picks its next state at random. Every hit
 * knocks it back along a curve and may start a shock stun that is passed on through
 * PropagateShockStun. A grapple holds the enemy for 3 seconds and resumes after a hit that lands
 * mid-grapple.
 */
using System.Collections;
using PRIDETIX.Common.Utility;
using StarterAssets;
using UnityEngine;

public class Actor_EnemyAI_Simple : Actor_EnemyAI_Base
{
    [SerializeField] protected Vector2 _attackDistanceRange;
    [SerializeField] protected AnimationCurve _getHitCurve;
    [SerializeField] protected float _weight;
    [SerializeField] protected Attack _attackPrefab;
    [SerializeField] protected float _attackLength = 1;
    /// <summary>
    /// Optional. When set, its grapple event calls GrappleReceived.
    /// </summary>
    [SerializeField] protected GrapplingPoint _grapplingPoint;
    protected DamageInfo _mostRecentDamage;
    protected float _rotatingTowardsTargetTimer;
    protected bool _rotatingTowardsTarget;
    /// <summary>
    /// A value of -1 means not grappled. GrappleReceived sets the timer to 3, and State_Grappled
    /// runs it back down.
    /// </summary>
    protected float _grappleStunTimer = -1;
    protected bool _grappleStunned
    {
        get
        {
            return _grappleStunTimer > 0;
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (_enemyVO != null)
            _enemyVO.PlaySpawnSound();

        _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
        _rotatingTowardsTarget = ExtraMath.RandomBool();

        ChangeState(State_Chilling());
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        // Each call adds another listener. A null point means grapples are never received.
        if (_grapplingPoint != null)
            _grapplingPoint.gotGrappledEvent.AddListener(GrappleReceived);
    }

    /// <summary>
    /// A grapple replaces whatever state is running, including a hit reaction.
    /// </summary>
    protected virtual void GrappleReceived()
    {
        _grappleStunTimer = 3;

        if (_enemyVO != null)
            _enemyVO.PlayGetHitSound();

        ChangeState(State_Grappled());
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_rotatingTowardsTargetTimer > 0)
        {
            _rotatingTowardsTargetTimer -= Time.deltaTime;

            if (_rotatingTowardsTargetTimer <= 0)
            {
                _rotatingTowardsTarget = !_rotatingTowardsTarget;
                _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
            }
        }
    }

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        base.DamageReceived(damageInfo);

        // Every hit interrupts the current state, including a wind-up or an attack, and restarts
        // the knockback.
        _mostRecentDamage = damageInfo;

        ChangeState(State_GettingHit());
    }

    public override void GainAggroReceived(Actor aggroTarget)
    {
        base.GainAggroReceived(aggroTarget);
        ChangeState(State_Chilling());
    }

    public override void LoseAggroReceived(Actor aggroTarget)
    {
        base.LoseAggroReceived(aggroTarget);

        ChangeState(State_Frozen());
    }

    protected virtual IEnumerator State_Grappled()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        while (_grappleStunned)
        {
            // MoveTowards moves the timer toward -1 at 1 per second. The loop exits once the timer
            // reaches 0 or below, about 3 seconds after GrappleReceived.
            _grappleStunTimer = Mathf.MoveTowards(_grappleStunTimer, -1, Time.deltaTime);

            _targetMoveDirection = Vector3.zero;

            yield return 0;
        }

        ChangeState(State_Chilling());
    }

    /// <summary>
    /// Holds the enemy idle indefinitely until an outside ChangeState, such as gaining aggro,
    /// replaces it.
    /// </summary>
    protected virtual IEnumerator State_Frozen()
    {
        while (true)
        {
            _targetMoveDirection = Vector3.zero;
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

            yield return 0;
        }
    }

    protected virtual IEnumerator State_Chilling()
    {
        float timer = 0;
        float length = Random.Range(0.25f, 0.75f);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        bool soundTriggered = false;
        float soundTime = Random.Range(0.15f, 0.85f);

        while (timer < 1)
        {
            // The timer is normalised to reach 1 after length seconds. For example, length 0.5 at
            // 50 frames per second takes 25 frames.
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            if (timer > soundTime && !soundTriggered)
            {
                if (_enemyVO != null)
                    _enemyVO.PlaySpawnSound();

                soundTriggered = true;
            }

            // Being inside the outer radius while aggroed ends the pause early. A full pause leads
            // to approaching.
            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_WaitingToAttack());
                yield break;
            }

            yield return 0;
        }

        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_Approaching()
    {
        float timer = 0;
        float length = Random.Range(0.75f, 2.75f);

        // The ledge check is read only on entry. MoveTowardsTarget still runs every frame even
        // when the speed type is Idle.
        if (_aboutToWalkOffLedge)
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        else
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            MoveTowardsTarget(_runSpeed);

            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_WaitingToAttack());
                yield break;
            }

            yield return 0;
        }

        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_WaitingToAttack()
    {
        float timer = 0;
        float length = Random.Range(0.5f, 1.5f);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        bool soundTriggered = false;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            // The enemy turns toward the target only in the last 20 percent of the wind-up; before
            // that, its facing is left unchanged.
            if (timer > 0.8f)
                _targetRotation = _angleToTarget;

            // timer * length is the elapsed time in seconds, so the attack sound plays half a
            // second before the strike. For example, with length 1.2 it plays at 0.7 seconds.
            if ((timer * length) > (length - 0.5f) && !soundTriggered)
            {
                soundTriggered = true;

                if (_enemyVO != null)
                    _enemyVO.PlayAttackSound();
            }

            yield return 0;

        }

        ChangeState(State_Attacking());
    }

    protected virtual IEnumerator State_Attacking()
    {
        _attack.StartAttack(_attackPrefab);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        // Waits a fixed 1.5 seconds, however long the attack itself runs.
        yield return new WaitForSeconds(1.5f);

        // In range, one third of the time the enemy backs away and two thirds it winds up again.
        // Out of range, it picks approach, chill or back away with equal thirds.
        if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
        {
            if (Random.value < 0.333f)
                ChangeState(State_Absconding());
            else
                ChangeState(State_WaitingToAttack());
        }
        else
        {
            float random = Random.value;

            if (random < 0.3333f)
                ChangeState(State_Approaching());
            else if (random < 0.6666f)
                ChangeState(State_Chilling());
            else
                ChangeState(State_Absconding());
        }
    }

    protected virtual IEnumerator State_Absconding()
    {
        float timer = 0;
        float length = Random.Range(0.75f, 1.75f);

        if (_aboutToWalkOffLedge)
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        else
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            // Passes the negated run speed for the whole span, with no range check along the way.
            MoveTowardsTarget(-_runSpeed);

            yield return 0;
        }

        ChangeState(State_Chilling());
    }


    protected virtual IEnumerator State_GettingHit()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        // Turns to 180 degrees from the angle of the push's XZ direction, facing back along the
        // force.
        _targetRotation = _mostRecentDamage.force.XZ().AngleInDegrees() + 180;

        bool deadCheck = false;
        bool shockCheck = false;

        float timer = 0;
        float length = 0.5f;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            // Runs once, on the first frame after 0.1 seconds have elapsed. A hit that carries
            // shockStun starts a 3-second shock and passes it on, unless a shock is already
            // active.
            if (!shockCheck)
            {
                if ((timer * length) > 0.1f)
                {
                    shockCheck = true;

                    if (!shockStunned && _mostRecentDamage.shockStun)
                    {
                        _shockStunTimer = 3;
                        PropagateShockStun(_mostRecentDamage);
                    }
                }
            }

            // The knockback follows _getHitCurve over 0.5 seconds and is divided by _weight, which
            // must be nonzero.
            var forceToApply = (_mostRecentDamage.force * _getHitCurve.Evaluate(timer) / _weight);

            _targetMoveDirection = forceToApply;
            _movementSource.movement = forceToApply;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0;

            // Death is checked once, after the first frame of knockback. A dead enemy switches to
            // State_Dead; otherwise the hit sound plays.
            if (!deadCheck)
            {
                deadCheck = true;

                if (_healthAndDeath.dead)
                {
                    if (_enemyVO != null)
                        _enemyVO.PlayDieSound();

                    ChangeState(State_Dead());
                }
                else
                {
                    if (_enemyVO != null)
                        _enemyVO.PlayGetHitSound();
                }
            }
        }

        // Holds still for as long as the shock stun lasts. _shockStunTimer is not counted down in
        // this class.
        while (shockStunned)
        {
            _targetMoveDirection = Vector3.zero;
            _movementSource.movement = Vector3.zero;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0;
        }

        _targetMoveDirection = Vector3.zero;
        _movementSource.movement = Vector3.zero;
        _moveDirectionVelocity = Vector3.zero;

        // A grapple that is still running when the hit ends resumes with its remaining time.
        if (_grappleStunned)
            ChangeState(State_Grappled());
        else
            ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_Dead()
    {
        if (_enemyVO != null)
            _enemyVO.PlayDieSound();

        _rotatingTowardsTarget = false;
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        while (true)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Draws the inner and outer attack radii around the enemy in the scene view.
    /// </summary>
    protected virtual void OnDrawGizmos()
    {
        transform.position.DrawCircle(Color.red, _attackDistanceRange.x);
        transform.position.DrawCircle(Color.red, _attackDistanceRange.y);
    }
}
