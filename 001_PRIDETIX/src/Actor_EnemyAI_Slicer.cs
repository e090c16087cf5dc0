/*
 * Runs a slicing melee enemy as a coroutine state machine that tries to stay within a band of
 * distance. When closer than the inner radius it backs away, and when between the inner and outer
 * radii while aggroed it winds up. Each State_ method times itself with a normalised timer and
 * hands off through ChangeState, while damage and aggro events from the base class switch state
 * from outside. Each attack picks one of two attack prefabs at random. A wind-up lasts 1 to 3.5
 * seconds, and the facing toggle flipped in UpdateBehaviour decides whether the enemy tracks the
 * target during its first three quarters.
 */
using System.Collections;
using PRIDETIX.Common.Utility;
using StarterAssets;
using UnityEngine;

public class Actor_EnemyAI_Slicer : Actor_EnemyAI_Base
{
    /// <summary>
    /// x is the too-close radius that triggers backing away, and y is the outer engage radius.
    /// Approaching compares against _attackDistanceRange.Midpoint() instead.
    /// </summary>
    [SerializeField] private Vector2 _attackDistanceRange;
    [SerializeField] private AnimationCurve _getHitCurve;
    [SerializeField] private float _weight;
    [SerializeField] private Attack _attackPrefab1;
    [SerializeField] private Attack _attackPrefab2;
    [SerializeField] private float _attackLength = 1;

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (_enemyVO != null)
            _enemyVO.PlaySpawnSound();

        _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
        _rotatingTowardsTarget = ExtraMath.RandomBool();

        ChangeState(State_Chilling());
    }

    private DamageInfo _mostRecentDamage;
    private float _rotatingTowardsTargetTimer;
    private bool _rotatingTowardsTarget;
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Flips _rotatingTowardsTarget every 0.5 to 1.5 seconds. Chilling and the early part of
        // the wind-up read it to decide whether to track the target.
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

        _mostRecentDamage = damageInfo;

        // Every hit interrupts the current state, including a wind-up or an attack.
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
        // This is compared with the normalised timer, so the enemy must chill for at least half of
        // length before it may wind up; for example, length 0.6 gives 0.3 seconds. The too-close
        // check has no such delay.
        float minimumLength = 0.5f;

        bool soundTriggered = false;
        float soundTime = Random.Range(0.15f, 0.85f);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            // The enemy tracks the target during the pause only while the toggle is on.
            if (_rotatingTowardsTarget)
                _targetRotation = _angleToTarget;

            // A target inside the inner radius sends the enemy backing away, whether or not it is
            // aggroed.
            if (_distanceToTarget < _attackDistanceRange.x)
            {
                ChangeState(State_Absconding());
                yield break;
            }

            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed && timer > minimumLength)
            {
                ChangeState(State_WaitingToAttack());
                yield break;
            }

            if (timer > soundTime && !soundTriggered)
            {
                if (_enemyVO != null)
                    _enemyVO.PlaySpawnSound();

                soundTriggered = true;
            }

            yield return 0;
        }

        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_Approaching()
    {
        float timer = 0;
        float length = Random.Range(0.75f, 2.75f);
        // Also compared with the normalised timer, so the enemy approaches for at least half of
        // length before it may wind up.
        float minimumLength = 0.5f;

        if (_aboutToWalkOffLedge)
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        else
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            MoveTowardsTarget(_runSpeed);

            // Uses the midpoint of the range as the threshold, so the enemy closes in past the
            // outer radius before it stops.
            if (_distanceToTarget < _attackDistanceRange.Midpoint() && _enemy.aggroed && timer > minimumLength)
            {
                ChangeState(State_WaitingToAttack());
                yield break;
            }

            yield return 0;
        }

        ChangeState(State_Chilling());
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

            MoveTowardsTarget(-_runSpeed);

            // Retreat ends in a wind-up once the target is beyond the inner radius and within the
            // outer radius while aggroed.
            if (_distanceToTarget >= _attackDistanceRange.x && _distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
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
        // The wind-up lasts a random 1 to 3.5 seconds, longer than the approach's minimum.
        float length = Random.Range(1f, 3.5f);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        bool soundTriggered = false;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            // During the first 75 percent, the enemy tracks the target only while the toggle is
            // on. During the rest, it always tracks.
            if (timer < 0.75f)
            {
                if (_rotatingTowardsTarget)
                    _targetRotation = _angleToTarget;
            }
            else
                _targetRotation = _angleToTarget;

            // timer * length is the elapsed time in seconds, so the attack sound plays half a
            // second before the strike. For example, with length 2 it plays at 1.5 seconds.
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
        // A coin flip chooses which of the two attack prefabs to use.
        if (ExtraMath.RandomBool())
            _attack.StartAttack(_attackPrefab1);
        else
            _attack.StartAttack(_attackPrefab2);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        // Waits a fixed 1.5 seconds. It then chooses approach or chill with equal odds, without
        // checking range.
        yield return new WaitForSeconds(1.5f);

        if (ExtraMath.RandomBool())
            ChangeState(State_Approaching());
        else
            ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_GettingHit()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        // Turns to 180 degrees from the angle of the push's XZ direction, facing back along the
        // force.
        _targetRotation = _mostRecentDamage.force.XZ().AngleInDegrees() + 180;

        float timer = 0;
        float length = 0.5f;

        bool deadCheck = false;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            // The knockback follows _getHitCurve over 0.5 seconds and is divided by _weight, which
            // must be nonzero.
            var forceToApply = (_mostRecentDamage.force * _getHitCurve.Evaluate(timer) / _weight);

            _targetMoveDirection = forceToApply;
            _movementSource.movement = forceToApply;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0;

            // Death is checked once, after the first frame of knockback. A dead enemy switches to
            // State_Dead and this coroutine ends with yield break.
            if (!deadCheck)
            {
                deadCheck = true;

                if (_healthAndDeath.dead)
                {
                    if (_enemyVO != null)
                        _enemyVO.PlayDieSound();

                    ChangeState(State_Dead());
                    yield break;
                }

                if (_enemyVO != null)
                    _enemyVO.PlayGetHitSound();
            }
        }

        _targetMoveDirection = Vector3.zero;
        _movementSource.movement = Vector3.zero;
        _moveDirectionVelocity = Vector3.zero;

        ChangeState(State_Chilling());
    }

    /// <summary>
    /// Terminal state: the enemy idles forever and never calls ChangeState.
    /// </summary>
    protected virtual IEnumerator State_Dead()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        while (true)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Draws the too-close and outer radii around the enemy in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        transform.position.DrawCircle(Color.red, _attackDistanceRange.x);
        transform.position.DrawCircle(Color.red, _attackDistanceRange.y);
    }

}
