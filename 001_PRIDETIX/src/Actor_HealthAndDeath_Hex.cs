/*
 * Health for the Hex enemy. It takes no damage during the traversal, shield and stairs stages, nor
 * for one second after each death. It is fully revived whenever all players die.
 */
using UnityEngine;

public class Actor_HealthAndDeath_Hex : Actor_HealthAndDeath
{
    protected Actor_EnemyAI_Hex _enemyAI;
    /// <summary>
    /// A value of -1 means idle. Die sets it to 1, and UpdateBehaviour moves it toward -1 at one
    /// unit per second, so damage is blocked for about one second.
    /// </summary>
    protected float _deathTimer = -1f;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _enemyAI = GetBehaviour<Actor_EnemyAI_Hex>();

        // A listener on a static event fires for every Hex that has run AssignActorReferences.
        Death.allPlayersDieEvent.AddListener(AllPlayersDieReceived);
    }

    void AllPlayersDieReceived()
    {
        // Full revive, applied whether or not this Hex is dead.
        Revive(1f);
    }

    protected override bool CanReceiveDamage()
    {
        if (_enemyAI != null)
        {
            if (_enemyAI.stage == Actor_EnemyAI_Hex.HexStage.Stage1_Traversal)
            {
                return false;
            }

            if (_enemyAI.stage == Actor_EnemyAI_Hex.HexStage.Stage2_InShield)
            {
                return false;
            }

            if (_enemyAI.stage == Actor_EnemyAI_Hex.HexStage.Stage3_Stairs)
            {
                return false;
            }
        }

        if (_deathTimer > 0f)
        {
            return false;
        }

        return base.CanReceiveDamage();
    }

    public override void Die(DamageInfo damageInfo)
    {
        base.Die(damageInfo);

        _deathTimer = 1f;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        _deathTimer = Mathf.MoveTowards(_deathTimer, -1f, Time.deltaTime);
    }
}
