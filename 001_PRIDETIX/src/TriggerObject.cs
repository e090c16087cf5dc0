using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// A zone on the Trigger layer that actors' Actor_TriggerObjects report to: Trigger when an actor
/// enters, UpdateInTrigger while it stays, ResetTrigger when it leaves. Subclasses act in
/// TriggerAction and ResetAction; listeners hear both through the events.
/// </summary>
public class TriggerObject : MonoBehaviour
{
    public class TriggerObjectEvent : SecureEvent<TriggerObject> { }

    public TriggerObjectEvent triggerEvent { get; private set; } = new TriggerObjectEvent();
    public TriggerObjectEvent triggerExitEvent { get; private set; } = new TriggerObjectEvent();

    /// <summary>
    /// A trigger object that is not resettable acts for the first actor only.
    /// </summary>
    [SerializeField] protected bool _resettable = true;
    private bool _triggered;

    public void Trigger(Actor actor)
    {
        if (CanTrigger(actor) && (_resettable || !_triggered))
        {
            _triggered = true;
            TriggerAction(actor);
        }
    }

    public void ResetTrigger(Actor actor)
    {
        ResetAction(actor);
    }

    /// <summary>
    /// Resets the trigger for everyone at once, so it can act again.
    /// </summary>
    public virtual void ForceReset()
    {
        _triggered = false;
        ResetAction(null);
    }

    /// <summary>
    /// A disabled trigger object accepts nobody.
    /// </summary>
    public virtual bool CanTrigger(Actor actor)
    {
        return isActiveAndEnabled && actor != null;
    }

    public virtual void UpdateInTrigger(Actor actor) { }

    protected virtual void TriggerAction(Actor actor)
    {
        triggerEvent.Invoke(this);
    }

    protected virtual void ResetAction(Actor actor)
    {
        triggerExitEvent.Invoke(this);
    }
}
