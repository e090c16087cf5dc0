/*
 * Alternates an aggroed enemy between short attack windows and longer rests, counting down only
 * while it is aggroed and the movement control reports it in range. A missing movement control
 * counts as in range. Each frame of an attack window asks Actor_Attack to try the prefab at the
 * current index. The window lasts 0.01 to 1 s and is followed by a 2 to 4 s rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class Actor_EnemyAttackControl : ActorBehaviour
{
    [SerializeField] Vector2 _timerRange;
    [SerializeField] List<Attack> _attackPrefabs;

    protected int _attackIndex = 0;
    protected float _attackTimer = 0f;
    protected bool _attacking = false;

    protected Actor_Attack _attack;
    protected Actor_Enemy _enemy;
    protected Actor_EnemyMovementControl _movementControl;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _attack = GetBehaviour<Actor_Attack>();
        _enemy = GetBehaviour<Actor_Enemy>();
        _movementControl = GetBehaviour<Actor_EnemyMovementControl>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Defaults to true so that an enemy without movement control is not blocked from
        // attacking.
        bool movementControlRange = true;
        if (_movementControl != null)
        {
            movementControlRange = _movementControl.inRange;
        }

        if (_enemy.aggroed == true & movementControlRange)
        {
            // The timer runs only while both conditions hold, so losing aggro or range pauses the
            // cycle where it stands.
            _attackTimer -= Time.deltaTime;
            if (_attacking == true)
            {
                // TryAttack is called every frame of the window, leaving it to Actor_Attack
                // whether a new attack starts.
                GetBehaviour<Actor_Attack>().TryAttack(_attackPrefabs[_attackIndex]);
                if (_attackTimer <= 0f)
                {
                    _attacking = false;
                    _attackTimer = Random.Range(2f, 4f);
                }
            }
            else
            {
                if (_attackTimer <= 0f)
                {
                    _attacking = true;
                    _attackTimer = Random.Range(0.01f, 1f);
                }
            }
        }
    }
}
