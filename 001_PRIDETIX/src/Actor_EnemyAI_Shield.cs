/*
 * Drives a shield-bearing enemy as a coroutine state machine. Each State_ method runs a timed loop
 * and hands off to the next through ChangeState, while damage, aggro changes and the per-frame
 * update from the base class can switch state from outside. The usual cycle is chilling,
 * approaching, winding up and attacking, with a chance to back away after each attack. A hit whose
 * source lies within 90 degrees of the enemy's facing counts as a shield block: it causes no
 * knockback but fills a stun meter that UpdateBehaviour drains. Past a threshold, the enemy is
 * either stunned for 3.75 seconds or goes straight into a quick counter-attack.
 */
using System.Collections;
using Misc;
using PRIDETIX.Common.Utility;
using StarterAssets;
using UnityEngine;
using UnityEngine.Events;

public class Actor_EnemyAI_Shield : Actor_EnemyAI_Base
{
    /// <summary>
    /// Only y affects behaviour: being closer than y while aggroed starts a wind-up. OnDrawGizmos
    /// draws both x and y as radii.
    /// </summary>
    [SerializeField] private Vector2 _attackDistanceRange;
    [SerializeField] private AnimationCurve _getHitCurve;
    [SerializeField] private float _weight;
    [SerializeField] private Attack _attackPrefab;
    [SerializeField] private float _attackLength = 1;
    [SerializeField] private ParticleSystem _shieldStunParticles;
    [SerializeField] private GameObject _dizzyEffect;

    /// <summary>
    /// True while the countdown set by State_ShieldStunned is running. It drives the dizzy effect
    /// each frame and suppresses hit reactions and the aggro-gain reset.
    /// </summary>
    public bool shieldStunned
    {
        get
        {
            return _shieldStunTimer > 0;
        }
    }
    private Actor_Enemy_VO_Shield _voShield;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        // Fetched here so that State_GettingHit can play the shield-block sound.
        _voShield = GetBehaviour<Actor_Enemy_VO_Shield>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (_enemyVO != null)
            _enemyVO.PlaySpawnSound();

        // A random starting phase and value mean that separate enemies flip their facing toggle at
        // different times.
        _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
        _rotatingTowardsTarget = ExtraMath.RandomBool();

        ChangeState(State_Chilling());
    }

    private DamageInfo _mostRecentDamage;
    private float _rotatingTowardsTargetTimer;
    private bool _rotatingTowardsTarget;
    private float _shieldStunBuildupTimer;
    private float _shieldStunTimer;
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Flips _rotatingTowardsTarget every 0.5 to 1.5 seconds. The wind-up reads it to decide
        // whether to track the target during its first half.
        if (_rotatingTowardsTargetTimer > 0)
        {
            _rotatingTowardsTargetTimer -= Time.deltaTime;

            if (_rotatingTowardsTargetTimer <= 0)
            {
                _rotatingTowardsTarget = !_rotatingTowardsTarget;
                _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
            }
        }

        // The meter drains at 0.25 per second, so the 0.5 added by one shield hit fades in 2
        // seconds.
        _shieldStunBuildupTimer = Mathf.MoveTowards(_shieldStunBuildupTimer, 0, Time.deltaTime * 0.25f);

        _dizzyEffect.SetActive(shieldStunned);
    }

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        base.DamageReceived(damageInfo);

        // No hit reaction happens while attacking or stunned, although the base class has already
        // processed the damage.
        if (!_attack.attacking && !shieldStunned)
        {
            _mostRecentDamage = damageInfo;

            // With no damage source, the attacker angle defaults to the enemy's own yaw, which
            // gives a difference of 0 and so counts as a shield hit.
            var attackerForward = actor.transform.eulerAngles.y;

            if (damageInfo.source != null)
                attackerForward = (damageInfo.source.transform.position - actor.transform.position).XZ().AngleInDegrees();

            // DeltaAngle returns the shortest signed difference, so forwardDif lies between 0 and
            // 180. A value under 90 means the source is in the front half.
            var forwardDif = Mathf.Abs(Mathf.DeltaAngle(attackerForward, actor.transform.eulerAngles.y));

            if (forwardDif < 90)
            {
                ChangeState(State_GettingHit(true));
                return;
            }

            ChangeState(State_GettingHit(false));
        }
    }

    public override void GainAggroReceived(Actor aggroTarget)
    {
        base.GainAggroReceived(aggroTarget);

        // Gaining aggro while stunned leaves the stun running rather than restarting the cycle.
        if (!shieldStunned)
            ChangeState(State_Chilling());
    }

    public override void LoseAggroReceived(Actor aggroTarget)
    {
        base.LoseAggroReceived(aggroTarget);

        // Zeroing the timer makes shieldStunned false at once, so the next update turns the dizzy
        // effect off.
        _shieldStunTimer = 0;
        ChangeState(State_Frozen());
    }

    /// <summary>
    /// Holds the enemy idle with no move direction indefinitely. Only an outside ChangeState, such
    /// as gaining aggro, ends it.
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
            // The timer is normalised: adding deltaTime / length each frame reaches 1 after length
            // seconds. For example, length 0.5 at 50 frames per second takes 25 frames.
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            // The spawn sound fires once, at a random point between 15 and 85 percent of the
            // pause.
            if (timer > soundTime && !soundTriggered)
            {
                if (_enemyVO != null)
                    _enemyVO.PlaySpawnSound();

                soundTriggered = true;
            }

            // Being inside the outer radius while aggroed cuts the pause short. Otherwise a full
            // pause leads to approaching.
            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_WaitingToAttack(false));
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
                ChangeState(State_WaitingToAttack(false));
                yield break;
            }

            yield return 0;
        }

        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_WaitingToAttack(bool quick)
    {
        float timer = 0;
        float length = Random.Range(0.5f, 1.5f);

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        bool soundTriggered = false;

        // The quick 0.1-second wind-up is the counter-attack used after the stun meter crosses its
        // threshold.
        if (quick)
            length = 0.1f;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            _targetMoveDirection = Vector3.zero;

            // During the first half, the enemy tracks the target only while the toggle is on.
            // During the second half, it always tracks.
            if (timer > 0.5f)
                _targetRotation = _angleToTarget;
            else if (_rotatingTowardsTarget)
                _targetRotation = _angleToTarget;

            // timer * length is the elapsed time in seconds, so the attack sound plays half a
            // second before the strike. With the quick length of 0.1, the right side is -0.4, so
            // the sound plays on the first frame.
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

        // Waits one frame, then waits until the attack reports it has finished, then adds a fixed
        // one-second recovery.
        yield return 0;

        yield return new WaitWhile(() => { return _attack.attacking; });

        yield return new WaitForSeconds(1f);

        // Forces target tracking on for 2 seconds before the toggle resumes flipping.
        _rotatingTowardsTarget = true;
        _rotatingTowardsTargetTimer = 2;

        if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
        {
            // In range, one third of the time the enemy backs away and two thirds it winds up
            // again. Out of range, it picks approach, chill or back away with equal thirds.
            if (Random.value < 0.333f)
                ChangeState(State_Absconding());
            else
                ChangeState(State_WaitingToAttack(false));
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

            // Passes the negated run speed for the whole 0.75 to 1.75 seconds, with no range check
            // along the way.
            MoveTowardsTarget(-_runSpeed);

            yield return 0;
        }

        ChangeState(State_Chilling());
    }


    protected virtual IEnumerator State_GettingHit(bool hitShield)
    {
        // Waits one frame before reading the dead flag. It then either switches to State_Dead or
        // plays the hit sound.
        yield return 0;

        if (_healthAndDeath.dead)
        {
            if (_enemyVO != null)
                _enemyVO.PlayDieSound();

            ChangeState(State_Dead());
            yield break;
        }

        if (_enemyVO != null)
        {
            if (hitShield)
                _voShield.PlayGetHitShieldSound();
            else
                _enemyVO.PlayGetHitSound();
        }

        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        // Each shield hit adds 0.5, capped at 2. Starting from 0, two quick blocks reach 1.0 and a
        // third reaches 1.5, which crosses the threshold below; the drain between hits can delay
        // this.
        if (hitShield)
            _shieldStunBuildupTimer = Mathf.MoveTowards(_shieldStunBuildupTimer, 2, 0.5f);

        if (_shieldStunBuildupTimer > 1)
        {
            // Clears all movement so that no push carries into the stun or the counter-attack.
            _targetMoveDirection = Vector3.zero;
            _movementSource.movement = Vector3.zero;
            _moveDirectionVelocity = Vector3.zero;

            // A coin flip chooses between a stun and an instant counter. The meter is not cleared
            // here, so it keeps draining from its current value.
            if (ExtraMath.RandomBool())
                ChangeState(State_ShieldStunned());
            else
                ChangeState(State_WaitingToAttack(true));

            yield break;
        }

        float timer = 0;
        float length = 0.5f;

        while (timer < 1)
        {
            timer += (Time.deltaTime / length);

            // Knockback for unblocked hits follows _getHitCurve over 0.5 seconds and is divided by
            // _weight, which must be nonzero. Shield hits replace it with zero, so the enemy holds
            // its ground.
            var forceToApply = (_mostRecentDamage.force * _getHitCurve.Evaluate(timer) / _weight);

            if (hitShield)
                forceToApply = Vector3.zero;

            _targetMoveDirection = forceToApply;
            _movementSource.movement = forceToApply;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0;
        }

        _targetMoveDirection = Vector3.zero;
        _movementSource.movement = Vector3.zero;
        _moveDirectionVelocity = Vector3.zero;

        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_ShieldStunned()
    {
        // The stun counts down 3.75 seconds of frame time with all motion zeroed. shieldStunned
        // stays true for that whole span.
        _shieldStunParticles.Play();

        _shieldStunTimer = 3.75f;

        while (_shieldStunTimer > 0)
        {
            _shieldStunTimer -= Time.deltaTime;

            _targetMoveDirection = Vector3.zero;
            _movementSource.movement = Vector3.zero;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0;
        }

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
    /// Draws the inner and outer attack radii around the enemy in the scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        transform.position.DrawCircle(Color.red, _attackDistanceRange.x);
        transform.position.DrawCircle(Color.red, _attackDistanceRange.y);
    }
}
