using UnityEngine;
using PRIDETIX.Common.Utility;

/// <summary>
/// An attack event that happens during a specific range
/// </summary>
public class AttackAction_Range : AttackAction
{
    /// <summary>
    /// x is the start time and y the end time of the active span.
    /// </summary>
    [SerializeField]
    protected Vector2 _range;

    public Vector2 range
    {
        get
        {
            return _range;
        }
    }

    /// <summary>
    /// Get the normalized time relative to the range
    /// Will return 0 if the currentTime is before the start of the range, and will return 1 if the currentTime is after the end of the range
    /// </summary>
    public float GetNormalizedTimeInRange(float currentTime)
    {
        // With a range of 2 to 4, time 3 gives 0.5, time 1 gives 0 and time 5 gives 1.
        return Mathf.Clamp01(ExtraMath.Map(currentTime, _range.x, _range.y, 0, 1));
    }

    public override void SampleTime(float currentTime)
    {
        // Once the attack finishes, every sample goes to the outside-range path even inside the
        // span.
        if (_range.InRange(currentTime) && !_parentAttack.attackFinished)
        {
            SampleTimeInRange(currentTime);
        }
        else
        {
            SampleTimeOutsideRange(currentTime);
        }
        base.SampleTime(currentTime);
    }

    protected virtual void SampleTimeInRange(float currentTime)
    {

    }

    protected virtual void SampleTimeOutsideRange(float currentTime)
    {

    }

    
}
