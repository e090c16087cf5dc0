/*
 * While the attack time is inside the range, adds to the enemy AI's target rotation at
 * _rotationSpeed per second. That rate is scaled by the curve at the normalized position in the
 * range and by a direction chosen in Initialize.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class AttackAction_RotateActor : AttackAction_Range
{
    [SerializeField]
    private float _rotationSpeed;

    [SerializeField]
    private bool _randomizeDirection;

    [SerializeField]
    private AnimationCurve _curve = AnimationCurve.EaseInOut(0, 1, 1, 1);

    private float _directionMultiplier = 1f;

    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);
        // When randomization is on, about half of initializations reverse the rotation direction.
        if (_randomizeDirection && UnityEngine.Random.value < 0.5f)
        {
            _directionMultiplier = -1f;
        }
    }

    protected override void SampleTimeInRange(float currentTime)
    {
        base.SampleTimeInRange(currentTime);
        if (_parentAttack.parentActor != null)
        {
            var ai = _parentAttack.parentActor.GetBehaviour<Actor_EnemyAI_Base>();
            if (ai != null)
            {
                ai.AddToTargetRotation(_rotationSpeed * Time.deltaTime * _curve.Evaluate(GetNormalizedTimeInRange(currentTime)) * _directionMultiplier);
            }
        }
    }
}
