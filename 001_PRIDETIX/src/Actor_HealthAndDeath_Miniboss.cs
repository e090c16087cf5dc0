/*
 * Extends miniboss death with a four-second coroutine started after the base Die. It plays
 * pre-death particles, fires the death event triggers once, and pins the actor to a center point
 * with zero rotation every frame. Meanwhile, on each listed renderer, a magenta rim ramps to power
 * 10 between 1 and 2.5 s, a dissolve ramps from 0 to 1 between 1.5 and 3.5 s, and the shake
 * trigger fires every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class Actor_HealthAndDeath_Miniboss : Actor_HealthAndDeath
{
    [SerializeField] ParticleSystem _preDeathParticles;
    [SerializeField] List<GameEventTrigger> _triggersOnDeath;
    [SerializeField] Transform _centerPoint;
    [SerializeField] List<Renderer> _renderers;
    [SerializeField] GameEventTrigger _shakeTrigger;

    public override void Die(DamageInfo damageInfo)
    {
        base.Die(damageInfo);
        StartCoroutine(DeathRoutine());
    }

    IEnumerator DeathRoutine()
    {
        _preDeathParticles.Play();
        GameEventManager.Execute(_triggersOnDeath);
        actor.transform.position = _centerPoint.position;
        actor.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        float timer = 0f;
        float length = 4f;

        while (timer < length)
        {
            timer += Time.deltaTime;

            // Both ramps are clamped, so at 2 s the dissolve is 0.25 and the rim power is about
            // 6.7.
            float dissolveLerp = Mathf.Clamp01(ExtraMath.Map(timer, 1.5f, 3.5f, 0f, 1f));
            Color rimColor = Color.magenta;
            float rimPower = Mathf.Clamp01(ExtraMath.Map(timer, 1f, 2.5f, 0f, 1f)) * 10f;
            for (int i=0; i<_renderers.Count; i++)
            {
                // Reading Renderer.material gives each renderer its own material instance, so
                // these values change only this miniboss.
                _renderers[i].material.SetFloat("_DeathDissolve", dissolveLerp);
                _renderers[i].material.SetColor("_RimColor", rimColor);
                _renderers[i].material.SetFloat("_RimPower", rimPower);
            }

            _shakeTrigger.Trigger(true);

            // Re-pinning every frame keeps other movement from shifting the body during the death
            // sequence.
            actor.transform.position = _centerPoint.position;
            actor.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            yield return 0f;
        }
    }
}
