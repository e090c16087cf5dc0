/*
 * Plays a particle burst when the actor's grapple behaviour reports a shot, by subscribing to that
 * event while references are assigned.
 */
using UnityEngine;

public class Actor_FX_Shockrock : Actor_FX 
{
    [Header("Grapple Hook")]
    [SerializeField] private ParticleSystem _shootGrappleParticles;

    private Actor_Grapple _grapple;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _grapple = GetBehaviour<Actor_Grapple>();

        // subscribe to grapple behaviours
        if (_grapple != null)
        {
            _grapple.shootGrappleEvent.AddListener(ShootGrappleReceived);
        }
    }

    private void ShootGrappleReceived(GrapplingPoint grapplingPoint)
    {
        // The particle system is optional; without it the shot passes silently.
        if (_shootGrappleParticles != null)
            _shootGrappleParticles.Play();
    }
}
