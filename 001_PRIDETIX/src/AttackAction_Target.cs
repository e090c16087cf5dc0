/*
 * Inside the range, asks the parent actor's targeting behaviour to find an attack target unless it
 * is already targeting. Outside the range, or on destroy, it stops targeting.
 */
using UnityEngine;

public class AttackAction_Target : AttackAction_Range
{
    private Actor_Targeting _targeting;

    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);
        if (parentAttack.parentActor != null)
        {
            _targeting = parentAttack.parentActor.GetBehaviour<Actor_Targeting>();
        }
    }

    protected override void SampleTimeInRange(float currentTime)
    {
        base.SampleTimeInRange(currentTime);
        if (_targeting != null && !_targeting.targeting)
        {
            _targeting.FindAttackTarget();
        }
    }

    protected override void SampleTimeOutsideRange(float currentTime)
    {
        // This runs on every sample outside the range, both before the range starts and after the
        // attack finishes.
        base.SampleTimeOutsideRange(currentTime);
        if (_targeting != null)
        {
            _targeting.StopTargeting();
        }
    }

    private void OnDestroy()
    {
        if (_targeting != null)
        {
            _targeting.StopTargeting();
        }
    }

    public override Color GetActionColor()
    {
        return Color.clear;
    }
}
