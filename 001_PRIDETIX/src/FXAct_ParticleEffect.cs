/*
 * Plays a particle system at its event time, optionally detaching it so it keeps emitting where it
 * is, and draws a short yellow burst of debug lines when the timeline is previewed. It owns the
 * particle system's GameObject and destroys it along with itself, which matters once the system is
 * detached and would otherwise outlive the effect.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class FXAct_ParticleEffect : FXAct_Event
{
    [SerializeField]
    private ParticleSystem _particleSystem;
    [SerializeField]
    private bool _deparentOnPlay;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();
        _particleSystem.Play();

        if(_deparentOnPlay)
        {
            // Once detached, the system no longer follows this object or the actor it may be
            // parented to, and is not destroyed with it.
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

        _particleSystem.Stop();
    }

    public override void GUISampleTime(float time)
    {
        base.GUISampleTime(time);

        float circleHelperLength = 0.25f;
        // The burst shows only for the 0.25 seconds after _eventTime: six segments along plus and
        // minus forward, up and right, starting at 0 to 0.25 units and closing on 0.5 units at the
        // window's end.
        if (time >= _eventTime && time < _eventTime + circleHelperLength)
        {
            float start = ExtraMath.Map(time, _eventTime, _eventTime + circleHelperLength, 0f, 0.5f);
            float end = ExtraMath.Map(time, _eventTime, _eventTime + circleHelperLength, 0.25f, 0.5f);
            UnityEngine.Debug.DrawLine(transform.position + transform.forward * start, transform.position + transform.forward * end, Color.yellow, 0.1f);
            UnityEngine.Debug.DrawLine(transform.position - transform.forward * start, transform.position - transform.forward * end, Color.yellow, 0.1f);

            UnityEngine.Debug.DrawLine(transform.position + transform.up * start, transform.position + transform.up * end, Color.yellow, 0.1f);
            UnityEngine.Debug.DrawLine(transform.position - transform.up * start, transform.position - transform.up * end, Color.yellow, 0.1f);

            UnityEngine.Debug.DrawLine(transform.position + transform.right * start, transform.position + transform.right * end, Color.yellow, 0.1f);
            UnityEngine.Debug.DrawLine(transform.position - transform.right * start, transform.position - transform.right * end, Color.yellow, 0.1f);
        }
    }

    public override Color GetActionColor()
    {
        return Color.yellow;
    }
}
