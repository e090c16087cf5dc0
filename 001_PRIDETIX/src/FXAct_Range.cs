/*
 * Splits each timeline sample into an in-range hook and an out-of-range hook for subclasses.
 * SpecialFX also reads _range.y as this action's end time when it sizes the whole effect.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class FXAct_Range : FXAction
{
    [SerializeField]
    protected Vector2 _range;
    public Vector2 range { get { return _range; } }

    public override void SampleTime(float currentTime)
    {
        if (_range.InRange(currentTime))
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
