/*
 * On death, besides the Die trigger, plays the death particles, fires the player-teleport trigger,
 * and moves the miniboss to a fixed centre point with its rotation reset to identity.
 */
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class Actor_Animation_Miniboss : Actor_Animation_Enemy
{
    [SerializeField] ParticleSystem _deathParticles = null;
    [SerializeField] GameEventTrigger _teleportPlayerTrigger = null;
    [SerializeField] Transform _centerPoint = null;

    protected override void PlayDeath(DamageInfo damageInfo)
    {
        base.PlayDeath(damageInfo);

        _deathParticles.Play();
        _teleportPlayerTrigger.Trigger(true);

        actor.transform.position = _centerPoint.position;
        actor.transform.rotation = Quaternion.identity;
    }
}
