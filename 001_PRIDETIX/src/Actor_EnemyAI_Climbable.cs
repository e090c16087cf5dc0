/*
 * Drives a ground enemy through coroutine states: it idles briefly, runs toward its target, and
 * fires one of two attacks when the target is inside the upper bound of its attack range and it
 * holds aggro. Each timed state adds Time.deltaTime divided by a random length to a timer, so the
 * timer reaches 1 after that many seconds, and then the state passes the next coroutine to
 * ChangeState. Gaining aggro restarts the idle state, and losing it parks the enemy in a frozen
 * state. On every update it also stops the character controller colliding with each player and
 * registers its listed colliders with the camera's blocker-ignore objects, which termination
 * removes again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_EnemyAI_Climbable : Actor_EnemyAI_Base
{    [SerializeField] private Vector2 _attackDistanceRange;
    [SerializeField] private AnimationCurve _getHitCurve;
    [SerializeField] private float _weight;
    [SerializeField] private float _attackLength = 1f;
    [SerializeField] private Attack _attack1Prefab;
    [SerializeField] private Attack _attack2Prefab;
    [SerializeField] private CharacterController _characterController;
    [SerializeField] private List<Collider> _cameraIgnores;

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        if (_enemyVO != null)
        {
            _enemyVO.PlaySpawnSound();
        }
        ChangeState(State_Chilling());
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        foreach (Actor player in Actor_Player.players)
        {
            // This runs every frame for each entry in Actor_Player.players, so players that appear
            // after this enemy spawns are also kept from colliding with its controller.
            Physics.IgnoreCollision(player.GetComponent<Collider>(), _characterController, true);
        }

        foreach (Collider c in _cameraIgnores)
        {
            // These colliders are added on every update, and TerminateBehaviour removes the same
            // objects from the camera's list.
            Actor_Camera2.blockerIgnoreObjects.Add(c.gameObject);
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        foreach(Collider c in _cameraIgnores)
        {
            Actor_Camera2.blockerIgnoreObjects.Remove(c.gameObject);
        }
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

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        base.DamageReceived(damageInfo);
        StartCoroutine(DamageReceivedRoutine(damageInfo));
    }

    protected virtual IEnumerator DamageReceivedRoutine(DamageInfo damageInfo)
    {
        // Waits one frame before reading the dead flag, which then picks between the die sound and
        // the hit sound.
        yield return 0f;
        if(_enemyVO != null)
        {
            if(_healthAndDeath.dead)
            {
                _enemyVO.PlayDieSound();
            }
            else
            {
                _enemyVO.PlayGetHitSound();
            }
        }
    }

    protected virtual IEnumerator State_Frozen()
    {
        while(true)
        {
            // Re-applied every frame so the enemy stays still and idle the whole time it has no
            // aggro.
            _targetMoveDirection = Vector3.zero;
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
            yield return 0f;
        }
    }

    protected virtual IEnumerator State_Chilling()
    {
        float timer = 0f;
        float length = Random.Range(0.25f, 0.75f);
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);

        bool soundTriggered = false;
        // This is compared against the normalized timer, so it is a fraction of the idle time:
        // with length 0.5 and soundTime 0.4, the sound plays about 0.2 s in.
        float soundTime = Random.Range(0.15f, 0.85f);

        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            _targetMoveDirection = Vector3.zero;

            // Checked every frame, so an aggroed target inside range cuts the idle short and the
            // attack starts at once.
            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_Attacking());
                yield break;
            }

            if(timer > soundTime && !soundTriggered)
            {
                if (_enemyVO != null)
                {
                    _enemyVO.PlaySpawnSound();
                }
                soundTriggered = true;
            }
            yield return 0f;
        }

        ChangeState(State_Approaching());
    }

    protected virtual IEnumerator State_Approaching()
    {
        float timer = 0f;
        float length = Random.Range(0.75f, 2.75f);
        // The ledge flag is read only on entry, and the speed type chosen here holds for the whole
        // approach.
        if(_aboutToWalkOffLedge)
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

            if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
            {
                ChangeState(State_Attacking());
                yield break;
            }

            yield return 0f;
        }

        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_Attacking()
    {
        if(_enemyVO != null)
        {
            _enemyVO.PlayAttackSound();
        }
        // The two attack prefabs have even odds.
        if(Random.value < .5f)
        {
            _attack.StartAttack(_attack1Prefab);
        }
        else
        {
            _attack.StartAttack(_attack2Prefab);
        }
        _targetMoveDirection = Vector3.zero;
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        // A fixed 7.5 s recovery during which the enemy stays idle.
        yield return new WaitForSeconds(7.5f);
        // If the target is still in range, the enemy goes back to idling, and the idle state's
        // range check starts the next attack on its first frame; otherwise it approaches one time
        // in three and idles the rest of the time.
        if (_distanceToTarget < _attackDistanceRange.y && _enemy.aggroed)
        {
            ChangeState(State_Chilling());
        }
        else if (Random.value < .3333f)
        {
            ChangeState(State_Approaching());
        }
        else
        {
            ChangeState(State_Chilling());
        }
    }

    protected virtual IEnumerator State_Absconding()
    {
        float timer = 0f;
        float length = Random.Range(0.75f, 1.75f);
        if(_aboutToWalkOffLedge)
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
            // A negative speed makes MoveTowardsTarget carry the enemy away from the target.
            MoveTowardsTarget(-_runSpeed, true, true);

            yield return 0f;
        }

        ChangeState(State_Chilling());
    }

    protected virtual IEnumerator State_Dead()
    {
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        while(true)
        {
            yield return 0f;
        }
    }

    protected override bool AboutToWalkOffLedge()
    {
        // Probes for ground 3 units ahead in the facing direction, starting one unit above the
        // actor's position.
        Vector3 origin = (actor.transform.position + Vector3.up + (actor.transform.forward * 3f));
        float radius = .1f;
        Vector3 direction = Vector3.down;
        RaycastHit hitTest;
        float distance = 2f;
        int layerMask = 1 << LayerMask.NameToLayer("Ground");
        // The 0.1-radius sphere cast goes 2 units down and checks only the Ground layer, so it
        // reaches about one unit below the actor's position; if it hits nothing, there is a drop
        // ahead and the method returns true.
        if (Physics.SphereCast(origin, radius, direction, out hitTest, distance, layerMask))
        {
            return false;
        }
        return true;
    }

    private void OnDrawGizmos()
    {
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.x);
        DebugExtension.DrawCircle(transform.position, Color.red, _attackDistanceRange.y);
    }
}
