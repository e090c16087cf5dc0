/*
 * Turns the simple enemy AI into a miniboss that skips idling and alternates between approaching
 * and attacking with a random prefab from its list; its maximum health grows with the
 * MinibossesDefeated custom value.
 */
using PRIDETIX.Common.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Actor_EnemyAI_Miniboss : Actor_EnemyAI_Simple
{
    [SerializeField] protected List<Attack> _attackPrefabs;

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        ChangeState(State_Approaching());

        if(_healthAndDeath != null)
        {
            // Maps 0 to 2 defeated minibosses onto 75 to 200 health, so one defeat gives 137.5.
            _healthAndDeath.SetMaxHealth(ExtraMath.Map(CustomValues.GetCustomValue("MinibossesDefeated"), 0f, 2f, 75f, 200f));
            _healthAndDeath.Revive(1f);
        }
    }

    protected override IEnumerator State_Chilling()
    {
        yield return 0f;
        // Idling lasts a single frame.
        ChangeState(State_Attacking());
    }

    protected override IEnumerator State_Attacking()
    {
        _targetMoveDirection = Vector3.zero;
        _attack.StartAttack(_attackPrefabs.Random());
        _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        // Two frames pass before attacking is polled, and one more passes after it clears.
        yield return 0f;
        yield return 0f;
        yield return new WaitWhile(() => _attack.attacking);
        yield return 0f;
        ChangeState(State_Approaching());
    }

    protected override void DamageReceived(DamageInfo damageInfo)
    {
        // This override only records the damage; base is not called.
        _mostRecentDamage = damageInfo;
    }
}
