/*
 * Plays a particle system when the attack's event fires and controls whether the effect stays
 * attached. DontParent detaches it at play time. ParentUntilFinished detaches it on the first
 * sample after the parent attack reports finished. ParentToActor leaves it attached. Destroying
 * this action also destroys the particle object, wherever it has ended up.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class AttackAction_Particles : AttackAction_Event
{
    [SerializeField] private ParticleSystem _particleSystem;

    [SerializeField] private ParentMode _parentingMode;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();

        if (_parentingMode == ParentMode.DontParent)
        {
            _particleSystem.transform.parent = null;
        }

        _particleSystem.Play();
    }

    public enum ParentMode
    {
        ParentToActor,
        ParentUntilFinished,
        DontParent,
    }

    public override void SampleTime(float currentTime)
    {
        base.SampleTime(currentTime);

        if (_parentingMode == ParentMode.ParentUntilFinished && _parentAttack.attackFinished)
        {
            _particleSystem.transform.parent = null;
        }
    }

    private void OnDestroy()
    {
        if (_particleSystem != null)
        {
            Destroy(_particleSystem.gameObject);
        }
    }

    public override void ResetAction()
    {
        base.ResetAction();

        // Stops emission on reset; a system that was detached is not reparented here.
        _particleSystem.Stop();
    }

    public override void GUISampleTime(float time)
    {
        base.GUISampleTime(time);

        // Editor preview of the trigger: for 0.25 s after _eventTime, six yellow segments extend
        // along forward, up and right and their opposites. Each segment starts spanning 0 to 0.25
        // and ends collapsed at 0.5, so the burst shrinks as it moves outward. Each line stays
        // visible for 0.1 s.
        float particleReadDuration = 0.25f;
        if (time >= _eventTime && time < _eventTime + particleReadDuration)
        {
            float minReadLineLength = ExtraMath.Map(time, _eventTime, _eventTime + particleReadDuration, 0.0f, 0.5f);
            float maxReadLineLength = ExtraMath.Map(time, _eventTime, _eventTime + particleReadDuration, 0.25f, 0.5f);

            Debug.DrawLine(transform.position + transform.forward * minReadLineLength, transform.position + transform.forward * maxReadLineLength, Color.yellow, 0.1f);
            Debug.DrawLine(transform.position - transform.forward * minReadLineLength, transform.position - transform.forward * maxReadLineLength, Color.yellow, 0.1f);

            Debug.DrawLine(transform.position + transform.up * minReadLineLength, transform.position + transform.up * maxReadLineLength, Color.yellow, 0.1f);
            Debug.DrawLine(transform.position - transform.up * minReadLineLength, transform.position - transform.up * maxReadLineLength, Color.yellow, 0.1f);

            Debug.DrawLine(transform.position + transform.right * minReadLineLength, transform.position + transform.right * maxReadLineLength, Color.yellow, 0.1f);
            Debug.DrawLine(transform.position - transform.right * minReadLineLength, transform.position - transform.right * maxReadLineLength, Color.yellow, 0.1f);
        }
    }

    public override Color GetActionColor()
    {
        return Color.yellow;
    }
}
