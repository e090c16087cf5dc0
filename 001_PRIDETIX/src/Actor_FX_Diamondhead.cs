/*
 * Plays the surfing particles while the crystal bridge is in the Bridging state and stops them
 * otherwise; nothing happens without a bridge behaviour or a particle system.
 */
using UnityEngine;

public class Actor_FX_Diamondhead : Actor_FX
{
    [Header("Surfing")]
    [SerializeField] ParticleSystem _surfingParticles = null;

    Actor_CrystalBridge _crystalBridge;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_crystalBridge != null && _surfingParticles != null)
        {
            if (_crystalBridge.bridgeState == Actor_CrystalBridge.BridgeState.Bridging)
            {
                // Play and Stop run only on state changes, so the particles aren't restarted every
                // frame.
                if (!_surfingParticles.isPlaying)
                {
                    _surfingParticles.Play();
                }
            }
            else
            {
                if (_surfingParticles.isPlaying)
                {
                    _surfingParticles.Stop();
                }
            }
        }
    }
}
