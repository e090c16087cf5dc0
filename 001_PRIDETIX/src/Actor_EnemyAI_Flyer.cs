/*
 * Drives a hovering enemy through coroutine states: it idles at a high hover height while circling
 * the target, approaches, drops to a low height to wind up and attack, and then either idles again
 * or retreats. Each timed state adds Time.deltaTime divided by a random length to a timer and
 * passes the next state to ChangeState when the timer reaches 1. Taking damage stores the hit and
 * switches to a knockback state, which decides between dying and resuming. A grapple signalled by
 * the attached GrapplingPoint stuns the flyer for three seconds in a separate state. The grappled
 * state and the knockback state share the stun timer, so a hit taken mid-stun returns the flyer to
 * the stun afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using UnityEngine.Events;

public class Actor_EnemyAI_Flyer : Actor_EnemyAI_Base
{
    [SerializeField] private Vector2 _attackDistanceRange;
    [SerializeField] private AnimationCurve _getHitCurve;
    [SerializeField] private float _weight;
    [SerializeField] private float _attackLength = 1f;
    [SerializeField] private Attack _attackPrefab;
    [SerializeField] private float _highHeight;
    [SerializeField] private float _lowHeight;
    [SerializeField] private GrapplingPoint _grapplingPoint;

    private DamageInfo _mostRecentDamage;
    /// <summary>
    /// A value of -1 means no stun; _grappleStunned is true only while this timer is above zero.
    /// </summary>
    private float _grappleStunTimer = -1f;
    private bool _grappleStunned
    {
        get
        {
            return _grappleStunTimer > 0f;
        }
    }
    /// <summary>
    /// Seconds until _rotatingTowardsTarget flips; both values are seeded at random on
    /// initialization, so separate flyers fall out of step.
    /// </summary>
    private float _rotatingTowardsTargetTimer;
    private bool _rotatingTowardsTarget;
    private Actor_MovementHover _movementHover;

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        if(_enemyVO != null)
        {
            _enemyVO.PlaySpawnSound();
        }
        _rotatingTowardsTargetTimer = Random.Range(.5f, 1.5f);
        _rotatingTowardsTarget = ExtraMath.RandomBool();
        ChangeState(State_Chilling());
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movementHover = GetBehaviour<Actor_MovementHover>();
        if(_grapplingPoint != null)
        {
            // The listener is added once, when references are assigned, and every grapple then
            // calls GrappleReceived.
            _grapplingPoint.gotGrappledEvent.AddListener(GrappleReceived);
        }
    }

    private void GrappleReceived()
    {
        // Grappling the flyer while it is already stunned resets the stun to a full three seconds.
        _grappleStunTimer = 3f;
        if(_enemyVO != null)
        {
            _enemyVO.PlayGetHitSound();
        }
        ChangeState(State_Grappled());
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        // The timer does nothing until InitializeBehaviour gives it a positive value; after that,
        // each time it expires it flips the flag and reseeds itself to between 0.5 and 1.5 s.
        if(_rotatingTowardsTargetTimer > 0f)
        {
            _rotatingTowardsTargetTimer -= Time.deltaTime;
            if(_rotatingTowardsTargetTimer <= 0f)
            {
                _rotatingTowardsTarget = !_rotatingTowardsTarget;
                _rotatingTowardsTargetTimer = Random.Range(.5f, 1.5f);
            }
        }
    }

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        base.DamageReceived(damageInfo);
        // State_GettingHit reads this force on every frame of its knockback.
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

    protected virtual IEnumerator State_Frozen()
    {
        while(true)
        {
            _targetMoveDirection = Vector3.zero;
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
            yield return 0f;
        }
    }

    protected virtual IEnumerator State_Grappled()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        while(_grappleStunned)
        {
            // The stun counts down only inside this state, moving toward -1 at one unit per
            // second: from 3 it falls below 2.5 after half a second, which lowers the hover
            // height, and the loop ends after three seconds.
            _grappleStunTimer = Mathf.MoveTowards(_grappleStunTimer, -1f, Time.deltaTime);
            _targetMoveDirection = Vector3.zero;
            if(_grappleStunTimer < 2.5f)
            {
                _movementHover.SetHoverHeight(_lowHeight);
            }
            yield return 0f;
        }
        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_Chilling()
    {
        float timer = 0f;
        // Unlike the approach, this idle has no early exit; the range check runs only once the 1.5
        // to 4 s have passed.
        float length = Random.Range(1.5f, 4f);
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_highHeight);
        }

        bool soundTriggered = false;
        float soundTime = Random.Range(0.15f, 0.85f);

        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            HoverAroundTarget(6f);
            // The flyer keeps facing the target on every frame while HoverAroundTarget moves it.
            _targetRotation = _angleToTarget;


            if (timer > soundTime && !soundTriggered)
            {
                if (_enemyVO != null)
                {
                    _enemyVO.PlaySpawnSound();
                }
                soundTriggered = true;
            }
            yield return 0f;
        }
        // An aggroed target inside the upper attack bound leads to the wind-up; anything else
        // sends the flyer back to approaching.
        if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
        {
            ChangeState(State_WaitingToAttack());
        }
        else
        {
            ChangeState(State_Approaching());
        }
    }

    protected virtual IEnumerator State_Approaching()
    {
        float timer = 0f;
        float length = Random.Range(0.75f, 2.75f);
        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_highHeight);
        }
        if (_aboutToWalkOffLedge)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }
        else
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);
        }

        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            MoveTowardsTarget(_runSpeed, true, true);

            // Reaching range during the approach skips the rest of it and starts the wind-up
            // straight away.
            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_WaitingToAttack());
                yield break;
            }

            yield return 0f;
        }
        
        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_WaitingToAttack()
    {
        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_lowHeight);
        }

        bool soundTriggered = false;

        float timer = 0f;
        float length = Random.Range(1.5f, 3.25f);
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        while(timer < 1f)
        {
            timer += Time.deltaTime / length;
            _targetMoveDirection = Vector3.zero;
            _targetRotation = _angleToTarget;
            // The timer times length gives the elapsed seconds, so the attack sound plays half a
            // second before the wind-up ends: with length 2, it fires once 1.5 s have passed.
            if(timer * length > length-.5f && !soundTriggered)
            {
                soundTriggered = true;
                if(_enemyVO != null)
                {
                    _enemyVO.PlayAttackSound();
                }
            }
            yield return 0f;
        }
        ChangeState(State_Attacking());
    }

    protected virtual IEnumerator State_Attacking()
    {
        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_lowHeight);
        }

        _attack.StartAttack(_attackPrefab);
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        // The flyer holds at low height for one second, then picks idling or retreating with even
        // odds.
        yield return new WaitForSeconds(1f);

        if (Random.value < .5f)
        {
            ChangeState(State_Chilling());
        }
        else
        {
            ChangeState(State_Absconding());
        }
    }

    protected virtual IEnumerator State_Absconding()
    {
        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_highHeight);
        }

        float timer = 0f;
        float length = Random.Range(0.75f, 1.75f);
        if (_aboutToWalkOffLedge)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }
        else
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);
        }

        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            // The negative speed moves the flyer away from the target while it hovers at high
            // height.
            MoveTowardsTarget(-_runSpeed, true, true);

            yield return 0f;
        }
        
        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_GettingHit()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        // Adding 180 degrees to the horizontal angle of the force turns the flyer to face the
        // direction the hit came from.
        _targetRotation = _mostRecentDamage.force.XZ().AngleInDegrees() + 180f;

        bool deadCheck = false;

        float timer = 0f;
        float length = 0.5f;
        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            // The knockback velocity follows the hit curve over the 0.5 s, scaled by the force and
            // divided by _weight, so a larger weight gives a smaller push.
            Vector3 velocity = _mostRecentDamage.force * _getHitCurve.Evaluate(timer) / _weight;
            _targetMoveDirection = velocity;
            _movementSource.movement = velocity;
            _moveDirectionVelocity = Vector3.zero;
            yield return 0f;

            // The death check runs once, after the first frame of knockback; a dead flyer plays
            // its die sound and switches to the dead state, skipping the rest of the push.
            if(!deadCheck)
            {
                deadCheck = true;
                if (_healthAndDeath.dead)
                {
                    if (_enemyVO != null)
                    {
                        _enemyVO.PlayDieSound();
                    }
                    ChangeState(State_Dead());
                    yield break;
                }
                else
                {
                    if (_enemyVO != null)
                    {
                        _enemyVO.PlayGetHitSound();
                    }
                }
            }

        }
        // All three movement values are cleared so no knockback velocity carries into the next
        // state.
        _targetMoveDirection = Vector3.zero;
        _movementSource.movement = Vector3.zero;
        _moveDirectionVelocity = Vector3.zero;

        // The stun timer does not count down during knockback, so a flyer hit while grappled goes
        // back to the stun with the time it had left.
        if (_grappleStunned)
        {
            ChangeState(State_Grappled());
        }
        else
        {
            ChangeState(State_Chilling());
        }
    }

    protected virtual IEnumerator State_Dead()
    {
        // This state only idles, and nothing in it moves to another state.
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        while (true)
        {
            yield return 0f;
        }
    }

    private void OnDrawGizmos()
    {
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.x);
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.y);
    }
}
