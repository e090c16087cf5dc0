/*
 * Runs a hovering enemy as a coroutine state machine, where each state ends by handing the next
 * one to ChangeState. Approaching keeps the target inside a distance band, then goes to Warping
 * about one time in three or to WaitingToAttack, and both paths lead back to Approaching. Damage,
 * grapples and aggro events cut in from outside and switch to GettingHit, Grappled or Frozen. The
 * states share the warping flag, the grapple stun timer, the last damage received and a randomly
 * flipping face-the-target flag. Hover height also goes through these states: Grappled lowers it
 * and Approaching restores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;


public class Actor_EnemyAI_Warper : Actor_EnemyAI_Base
{
    [SerializeField] Vector2 _attackDistanceRange;
    [SerializeField] Vector2 _approachDistanceRange;
    [SerializeField] AnimationCurve _getHitCurve;
    [SerializeField] float _weight;
    [SerializeField] Attack _attackPrefab;
    [SerializeField] ParticleSystem _warpParticles;
    [SerializeField] CharacterController _characterController;
    [SerializeField] GameObject _mesh;
    [SerializeField] float _highHeight;
    [SerializeField] float _lowHeight;
    [SerializeField] GrapplingPoint _grapplingPoint;

    [SerializeField] float _attackLength = 1f;

    /// <summary>
    /// A value of -1 means not stunned, because _grappleStunned is true only while the timer is
    /// above zero.
    /// </summary>
    float _grappleStunTimer = -1f;

    DamageInfo _mostRecentDamage;

    float _rotatingTowardsTargetTimer;
    bool _rotatingTowardsTarget;

    Actor_MovementHover _movementHover;

    bool _grappleStunned { get { return _grappleStunTimer > 0f; } }

    public bool warping { get; private set; }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (_enemyVO != null)
        {
            _enemyVO.PlaySpawnSound();
        }

        // The face-target flag starts at random and flips every 0.5 to 1.5 seconds in
        // UpdateBehaviour, so an idle warper only sometimes turns toward its target.
        _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
        _rotatingTowardsTarget = ExtraMath.RandomBool();

        ChangeState(State_Approaching());
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movementHover = GetBehaviour<Actor_MovementHover>();
        if (_grapplingPoint != null)
        {
            _grapplingPoint.gotGrappledEvent.AddListener(GrappleReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_rotatingTowardsTargetTimer > 0f)
        {
            _rotatingTowardsTargetTimer -= Time.deltaTime;
            if (_rotatingTowardsTargetTimer <= 0f)
            {
                _rotatingTowardsTarget = !_rotatingTowardsTarget;
                _rotatingTowardsTargetTimer = Random.Range(0.5f, 1.5f);
            }
        }
    }

    void GrappleReceived()
    {
        // A grapple during a warp is ignored, and no stun is started.
        if (warping) { return; }
        // This gives three seconds of stun, counted down inside State_Grappled.
        _grappleStunTimer = 3f;

        if (_enemyVO != null)
        {
            _enemyVO.PlayGetHitSound();
        }

        ChangeState(State_Grappled());
    }

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        base.DamageReceived(damageInfo);
        _mostRecentDamage = damageInfo;
        // A hit during a warp shows the mesh again and clears the flag before the hit reaction
        // starts.
        if (warping)
        {
            _warpParticles.Play();
            _mesh.SetActive(true);
            warping = false;
        }
        ChangeState(State_GettingHit());
    }

    public override void GainAggroReceived(Actor aggroTarget)
    {
        base.GainAggroReceived(aggroTarget);
        ChangeState(State_Approaching());
    }

    public override void LoseAggroReceived(Actor aggroTarget)
    {
        base.LoseAggroReceived(aggroTarget);
        ChangeState(State_Frozen());
    }

    protected virtual IEnumerator State_Grappled()
    {
        if (_movement != null)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }
        // The timer moves toward -1 at one unit per second, so a 3 s stun drops the hover height
        // after 0.5 s (below 2.5) and ends once it crosses zero about 3 s in.
        while (_grappleStunned)
        {
            _grappleStunTimer = Mathf.MoveTowards(_grappleStunTimer, -1f, Time.deltaTime);
            _targetMoveDirection = Vector3.zero;

            if (_grappleStunTimer < 2.5f)
            {
                _movementHover.SetHoverHeight(_lowHeight);
            }
            yield return 0f;
        }

        _movementHover.SetHoverHeight(_highHeight);
        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_Frozen()
    {
        while (true)
        {
            _targetMoveDirection = Vector3.zero;
            _movement?.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

            // A warper frozen while hidden shows its mesh again with a burst of particles.
            if (!_mesh.activeSelf)
            {
                _warpParticles.Play();
                _mesh.SetActive(true);
            }

            yield return 0f;
        }
    }

    /// <summary>
    /// Always reports no ledge, so this hovering enemy is never treated as about to walk off one.
    /// </summary>
    protected override bool AboutToWalkOffLedge()
    {
        return false;
    }

    protected virtual IEnumerator State_Approaching()
    {
        float timeApproaching = 0f;
        float minTimeApproaching = Random.Range(1f, 2.5f);

        if (_movementHover != null)
        {
            _movementHover.SetHoverHeight(_highHeight);
        }
        while (true)
        {
            // Each frame adds deltaTime / minTimeApproaching, so the value passes 1 after
            // minTimeApproaching seconds (1 to 2.5), which is the minimum approach time before an
            // attack.
            timeApproaching = Mathf.MoveTowards(timeApproaching, 10f, Time.deltaTime / minTimeApproaching);
            // Farther than the band's outer edge it runs in, and nearer than the inner edge it
            // runs backward with a negative speed. Inside the band it stops and faces the target
            // only while the random flag is set.
            if (_distanceToTarget > _approachDistanceRange.y)
            {
                MoveTowardsTarget(_runSpeed, true, true);
                _movement?.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);
            }
            else if (_distanceToTarget < _approachDistanceRange.x)
            {
                MoveTowardsTarget(-_runSpeed, true, true);
                _movement?.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);
            }
            else
            {
                StopMoving();
                _movement?.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

                if (_rotatingTowardsTarget)
                {
                    _targetRotation = _angleToTarget;
                }
            }

            // An attack choice needs the target inside the outer attack distance, active aggro and
            // the minimum approach time, all three at once.
            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed && timeApproaching > 1f)
            {
                if (Random.value < 0.333f)
                {
                    ChangeState(State_Warping());
                }
                else
                {
                    ChangeState(State_WaitingToAttack());
                }
                
                yield break;
            }
            yield return 0f;
        }
    }

    protected virtual IEnumerator State_Warping()
    {
        warping = true;

        _warpParticles.Play();
        _mesh.SetActive(false);

        if (_enemyVO != null)
        {
            _enemyVO.PlaySpawnSound();
        }

        float warpVecLength = 1.5f;
        
        if (_movementHover != null)
        {
            // If none of the ten tries below passes both checks, the destination stays at the
            // current position.
            Vector3 warpVec = actor.transform.position;
            for (int i=0; i<10; i++)
            {
                // Integer arguments pick Unity's int overload, so the swing is 35 to 149 degrees,
                // made negative half the time.
                float warpAngleRange = Random.Range(35, 150);
                if (Random.value < 0.5f)
                {
                    warpAngleRange = -warpAngleRange;
                }
                // Adding 180 to the heading toward the target points from the target back at the
                // warper. The swing then moves the spot around the target at the same distance,
                // using the same sin-for-x, cos-for-z heading convention.
                float warpAngle = _angleToTarget + 180f;
                warpAngle += warpAngleRange;
                Vector3 warpVecOffset = new Vector3(Mathf.Sin(warpAngle*Mathf.Deg2Rad), 0f, Mathf.Cos(warpAngle*Mathf.Deg2Rad));
                warpVecOffset *= _distanceToTarget;
                Vector3 testWarpVec = _enemy.aggroTarget.transform.position + warpVecOffset;
                // The candidate keeps the warper's own height.
                testWarpVec.y = actor.transform.position.y;
                bool valid = true;

                // A candidate is rejected if Ground blocks a line one unit above the floor between
                // here and there, or if a 0.666-radius capsule at the spot overlaps Ground.
                if (Physics.Linecast(actor.transform.position + Vector3.up, testWarpVec + Vector3.up, (1 << LayerMask.NameToLayer("Ground"))))
                {
                    valid = false;
                }
                if (Physics.OverlapCapsule(testWarpVec + Vector3.up * 0.666f, testWarpVec + Vector3.up * 1.333f, 0.666f, (1 << LayerMask.NameToLayer("Ground"))).Length > 0)
                {
                    valid = false;
                }

                if (valid == true)
                {
                    warpVec = testWarpVec;
                    break;
                }
            }

            // The 1.5 value is used both as the teleport length and as the wait below, so the
            // warper stays hidden for the whole move.
            _movementHover.Teleport(warpVec, warpVecLength);

            yield return new WaitForSeconds(warpVecLength);
        }

       
        // Without a hover behaviour there is no teleport or wait, and the mesh reappears at once.
        _warpParticles.Play();
        _mesh.SetActive(true);
        warping = false;

        yield return new WaitForSeconds(0.5f);

        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_WaitingToAttack()
    {
        float timer = 0f;
        float length = Random.Range(0.5f, 2.5f);

        if (_movement != null)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }

        bool soundTriggered = false;

        while (timer < 1f)
        {
            // The timer is normalized to the random 0.5 to 2.5 s length and reaches 1 when the
            // wait ends.
            timer += Time.deltaTime / length;
            _targetMoveDirection = Vector3.zero;
            _targetRotation = _angleToTarget;

            // Elapsed time is timer × length, so the attack sound plays once half a second before
            // the attack: with length 2 it plays at 1.5 s.
            if (((timer * length) > (length - 0.5f)) && soundTriggered == false)
            {
                soundTriggered = true;
                if (_enemyVO != null)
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
        _attack.StartAttack(_attackPrefab);

        if (_movement != null)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }
        // The attack gets a fixed one second before approaching resumes.
        yield return new WaitForSeconds(1f);

        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_GettingHit()
    {
        if (_movement != null)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }

        // Adding 180 to the heading of the horizontal hit force turns the warper to face where the
        // hit came from.
        _targetRotation = _mostRecentDamage.force.XZ().AngleInDegrees() + 180f;

        bool deadCheck = false;

        float timer = 0f;
        float length = 0.5f;
        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            // For 0.5 s the force is shaped by the curve and divided by weight, so a weight of 2
            // halves the knockback. The velocity is zeroed each frame so smoothing does not damp
            // it.
            Vector3 getHitVec = _mostRecentDamage.force * _getHitCurve.Evaluate(timer) / _weight;
            _targetMoveDirection = getHitVec;
            _movementSource.movement = getHitVec;
            _moveDirectionVelocity = Vector3.zero;

            yield return 0f;

            // Death is checked once, one frame after the hit, and either branches to State_Dead or
            // plays the hurt sound.
            if (deadCheck == false)
            {
                deadCheck = true;
                if (_healthAndDeath.dead == true)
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

        _targetMoveDirection = Vector3.zero;
        _movementSource.movement = Vector3.zero;
        _moveDirectionVelocity = Vector3.zero;
        // If a hit lands during a grapple and stun time is left, the warper goes back to the
        // grappled state.
        if (_grappleStunned)
        {
            ChangeState(State_Grappled());
        }
        else
        {
            ChangeState(State_Approaching());
        }
    }

    protected virtual IEnumerator State_Dead()
    {
        if (_movement != null)
        {
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }
        if (_enemyVO != null)
        {
            _enemyVO.PlayDieSound();
        }

        while (true)
        {
            yield return 0f;
        }
    }

    void OnDrawGizmos()
    {
        // Draws the inner and outer attack distances as circles in the editor.
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.x);
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.y);
    }
}
