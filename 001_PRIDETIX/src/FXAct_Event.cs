/*
 * Fires TriggerEvent once when the sampled timeline crosses _eventTime; subclasses override
 * TriggerEvent.
 */
using UnityEngine;

public class FXAct_Event : FXAction
{
    [SerializeField]
    protected float _eventTime;
    public float eventTime { get { return _eventTime; } }

    public override void SampleTime(float currentTime)
    {
        // Example: with _eventTime 0.5, samples at 0.48 then 0.52 fire it, and it fires again only
        // after ResetAction sets _previousTime back to -1.
        if(_previousTime < _eventTime && currentTime >= _eventTime)
        {
            TriggerEvent();
        }

        base.SampleTime(currentTime);
    }

    protected virtual void TriggerEvent()
    {

    }
}
