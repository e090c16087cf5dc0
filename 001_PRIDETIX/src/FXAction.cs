/*
 * Base for timeline-driven effect steps, which SpecialFX initializes and then samples once per
 * frame with the elapsed effect time.
 */
using UnityEngine;

public class FXAction : MonoBehaviour
{
    /// <summary>
    /// At -1 this sits below any sample time, so an event at time 0 still counts as crossed on the
    /// first sample.
    /// </summary>
    protected float _previousTime = -1f;
    protected SpecialFX _parentFX;

    public virtual void Initialize(SpecialFX parentFX)
    {
        _parentFX = parentFX;
    }

    public virtual void SampleTime(float currentTime)
    {
        _previousTime = currentTime;
    }

    public virtual void ResetAction()
    {
        _previousTime = -1f;
    }

    public virtual void GUISampleTime(float time)
    {

    }

    public virtual Color GetActionColor()
    {
        return Color.white;
    }
}
