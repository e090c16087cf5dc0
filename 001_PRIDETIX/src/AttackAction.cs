using UnityEngine;

public class AttackAction : MonoBehaviour
{
    protected Attack _parentAttack;
    /// <summary>
    /// -1 means never sampled, so an event at time 0 still fires on the first sample.
    /// </summary>
    protected float _previousTime = -1;

    /// <summary>
    /// Called when the parent attack is initialized.
    /// Override this function if some part of this AttackAction needs to know about its parent
    /// </summary>
    public virtual void Initialize(Attack parentAttack)
    {
        _parentAttack = parentAttack;
    }

    /// <summary>
    /// Subclasses call this last so _previousTime holds the previous sample while they test
    /// crossings.
    /// </summary>
    public virtual void SampleTime(float currentTime)
    {
        _previousTime = currentTime;
    }

    public virtual void ResetAction()
    {
        _previousTime = -1;
    }

    public virtual void GUISampleTime(float time)
    {

    }

    public virtual Color GetActionColor()
    {
        return Color.white;
    }
}
