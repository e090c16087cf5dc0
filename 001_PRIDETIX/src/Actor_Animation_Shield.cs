/*
 * Makes a shield enemy ignore hits while it is attacking, and play a blocked reaction when the
 * damage carried a directional modifier.
 */
using UnityEngine;

public class Actor_Animation_Shield : Actor_Animation_Enemy
{
    protected override void PlayGetHit(DamageInfo damageInfo)
    {
        if (!_attack.attacking)
        {
            if (damageInfo.directionalModifierApplied)
            {
                _animator.SetTrigger("GetHit_Blocked");
            }
            else
            {
                _animator.SetTrigger("GetHit");
            }
        }
    }

    protected override void PlayAttack(Attack attack)
    {
        // Fired on every attack, before the base class sets AttackIndex and the Attack trigger.
        _animator.SetTrigger("ResetGetHit");
        base.PlayAttack(attack);
    }
}
