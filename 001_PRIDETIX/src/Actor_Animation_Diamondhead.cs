/*
 * Feeds the Diamondhead animator from two sibling behaviours. Each update copies whether the
 * crystal bridge is in its Bridging state into a bool, and the crystal shield's activation event
 * fires a trigger. Termination clears the bool. Both references are looked up once in
 * AssignActorReferences, so that must run before any update.
 */
using UnityEngine;

public class Actor_Animation_Diamondhead : Actor_Animation_Fighter
{
    protected Actor_CrystalBridge _crystalBridge;
    protected Actor_CrystalShield _crystalShield;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
        _crystalShield = GetBehaviour<Actor_CrystalShield>();

        // The listener is only attached when a shield behaviour exists; without one the Shield
        // trigger is never set.
        if (_crystalShield != null)
        {
            _crystalShield.activateShieldEvent.AddListener(ActivateShieldReceived);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        UpdateBridging();
    }

    /// <summary>
    /// With no bridge behaviour the bool is forced false each frame, so the animator cannot stay in
    /// the bridging pose.
    /// </summary>
    protected virtual void UpdateBridging()
    {
        if (_crystalBridge != null)
        {
            _animator.SetBool("Diamondhead/Bridging", _crystalBridge.bridgeState == Actor_CrystalBridge.BridgeState.Bridging);
        }
        else
        {
            _animator.SetBool("Diamondhead/Bridging", false);
        }
    }

    protected virtual void ActivateShieldReceived()
    {
        _animator.SetTrigger("Diamondhead/Shield");
    }


    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_animator != null)
        {
            _animator.SetBool("Diamondhead/Bridging", false);
        }
    }
}
