/*
 * Plays the scooter particles while the actor is grounded with the scooter enabled and moving
 * faster than 1, and stops them otherwise; it does nothing when the actor has no Actor_Scooter or
 * movement behaviour.
 */
using UnityEngine;

public class Actor_FX_Ben : Actor_FX
{
    [Header("Scooter")]
    [SerializeField]
    private ParticleSystem _scooterParticles;
    private Actor_Scooter _scooter;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _scooter = GetBehaviour<Actor_Scooter>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Scooter particles
        if(_scooter != null)
        {
            if (_movement != null)
            {
                if (_movement.IsGrounded() && _scooter.scooterEnabled)
                {
                    if (_scooterParticles != null)
                    {
                        // The comparison is strict, so at a speed of exactly 1 the particles stop.
                        if (_scooter.scooterSpeed > 1)
                        {
                            if (!_scooterParticles.isPlaying)
                                _scooterParticles.Play();
                        }
                        else if (_scooterParticles.isPlaying)
                            _scooterParticles.Stop();
                    }
                }
                else if (_scooterParticles != null && _scooterParticles.isPlaying)
                    _scooterParticles.Stop();
            }
        }
    }
}
