/*
 * Fires a one-shot event when the sampled attack time first reaches the serialized event time, as
 * long as the parent attack has not finished.
 */
using UnityEngine;

/// <summary>
/// An attack event that happens at a specific time
/// </summary>
public class AttackAction_Event : AttackAction
{
    [SerializeField]
    protected float _eventTime;

    protected bool _eventTriggered = false;

    public float eventTime
    {
        get
        {
            return _eventTime;
        }
    }

    public override void SampleTime(float currentTime)
    {
        // The event fires only when the time crosses the threshold. For example, going from 0.4 to
        // 0.6 with an event time of 0.5 fires it. Because _previousTime starts at -1, an event
        // time of 0 fires on the first non-negative sample.
        if (_previousTime < _eventTime && currentTime >= _eventTime && !_parentAttack.attackFinished)
        {
            TriggerEvent();
        }
        base.SampleTime(currentTime);
    }

    protected virtual void TriggerEvent()
    {
        _eventTriggered = true;
    }
}
