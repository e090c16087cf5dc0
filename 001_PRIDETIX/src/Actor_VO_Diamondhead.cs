/*
 * Plays optional voice lines when the crystal bridge starts bridging or the crystal shield
 * activates, each with its own probability value. Listeners are added only for the behaviours the
 * actor has.
 */
using FMODUnity;
using UnityEngine;

public class Actor_VO_Diamondhead : Actor_VO
{
    [EventRef] [SerializeField] string _surfEvent = null;
    /// <summary>
    /// Passed with _surfEvent to PlayFMODEventOneShot whenever bridging starts.
    /// </summary>
    [SerializeField] float _surfProbability = 0f;

    [EventRef] [SerializeField] string _shieldEvent = null;
    [SerializeField] float _shieldProbability = 0f;

    Actor_CrystalBridge _crystalBridge;
    Actor_CrystalShield _crystalShield;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
        _crystalShield = GetBehaviour<Actor_CrystalShield>();

        if (_crystalBridge != null)
        {
            _crystalBridge.startedBridgingEvent.AddListener(BridgeReceived);
        }

        if (_crystalShield != null)
        {
            _crystalShield.activateShieldEvent.AddListener(ShieldReceived);
        }
    }

    void BridgeReceived()
    {
        PlayFMODEventOneShot(_surfEvent, _surfProbability, false);
    }

    void ShieldReceived()
    {
        PlayFMODEventOneShot(_shieldEvent, _shieldProbability, false);
    }
}
