/*
 * Drives the four-armed form's animator from its ability behaviours. When references are assigned,
 * it looks up the heavy pick-up, smashing and push-pull behaviours and subscribes to their events,
 * turning each event into an animator trigger. Every update also copies the push-pull amount into
 * a float parameter. Any of the three behaviours may be absent: its events are then not wired and,
 * for push-pull, the per-frame update is skipped.
 */
using UnityEngine;

public class Actor_Animation_FourArms : Actor_Animation_Fighter
{
    #region Fields

    private Actor_HeavyPickUp _heavyPickUp;
    private Actor_Smashing _smashing;
    private Actor_PushPull _pushPull;

    #endregion
    
    #region Behaviours

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _smashing = GetBehaviour<Actor_Smashing>();
        _pushPull = GetBehaviour<Actor_PushPull>();

        // Each subscription is guarded, so an actor without that behaviour still animates
        // normally.
        if (_heavyPickUp != null)
        {
            _heavyPickUp.pickUpEvent.AddListener(PickUpReceived);
            _heavyPickUp.dropEvent.AddListener(DropReceived);
            _heavyPickUp.throwEvent.AddListener(ThrowReceived);
        }

        if (_smashing != null)
        {
            _smashing.smashBeginEvent.AddListener(BeginSmashReceived);
            _smashing.smashSmashEvent.AddListener(SmashSmashReceived);
            _smashing.smashCancelEvent.AddListener(CancelSmashReceived);
        }

        if (_pushPull != null)
        {
            _pushPull.grabBoxEvent.AddListener(GrabBoxReceived);
            _pushPull.releaseBoxEvent.AddListener(ReleaseBoxReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_pushPull != null)
        {
            UpdatePushPull();
        }
    }

    #endregion

    #region Heavy Pick Up

    void PickUpReceived(HeavyPickUp heavyPickUp)
    {
        _animator.SetTrigger("FourArms/PickUp");
    }

    /// <summary>
    /// Dropping reuses the throw trigger, so drop and throw share one animator parameter from here.
    /// </summary>
    void DropReceived(HeavyPickUp heavyPickUp)
    {
        _animator.SetTrigger("FourArms/Throw");
    }

    void ThrowReceived(HeavyPickUp heavyPickUp)
    {
        _animator.SetTrigger("FourArms/Throw");
    }
    
    #endregion

    #region Smashing

    void BeginSmashReceived()
    {
        _animator.SetTrigger("FourArms/SmashStart");
    }

    void SmashSmashReceived()
    {
        _animator.SetTrigger("FourArms/SmashSmash");
    }

    /// <summary>
    /// A cancelled smash fires the shared reset trigger rather than a smash-specific one.
    /// </summary>
    void CancelSmashReceived()
    {
        _animator.SetTrigger("FourArms/Reset");
    }

    #endregion

    #region Push Pull

    void UpdatePushPull()
    {
        // This is written every frame, so the parameter follows the live push-pull value, not only
        // grab and release.
        _animator.SetFloat("FourArms/BlockPushPull", _pushPull.pushPullValue);
    }

    void GrabBoxReceived()
    {
        _animator.SetTrigger("FourArms/BlockGrab");
    }

    void ReleaseBoxReceived()
    {
        _animator.SetTrigger("FourArms/BlockRelease");
    }

    #endregion
}
