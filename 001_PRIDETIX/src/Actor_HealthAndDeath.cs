/*
 * Tracks an actor's health: it takes hits from its hitbox roots, recharges after a quiet period,
 * and handles death, revival and optional self-destruction. AssignActorReferences subscribes
 * DamageReceived to each hitbox root's hitEvent, and InitializeBehaviour resets the actor to full
 * health. UpdateBehaviour advances the damage timer, the recharge, the stagger flag and the
 * post-death countdown. DamageReceived and ChangeHealth both pass through the virtual
 * CanReceiveDamage gate and scale player damage by the Health stat. Either one calls Die once
 * health reaches about zero. Subclasses override these virtuals, and the public events report
 * damage, death, revival and damage over time.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_HealthAndDeath : ActorBehaviour
{
    [SerializeField] protected float _maxHealth;
    [SerializeField] protected float _rechargeWaitTime;
    [SerializeField] protected float _rechargeRate;

    [SerializeField] protected HitboxRoot _hitboxRoot;
    [SerializeField] protected List<HitboxRoot> _hitboxRoots = new List<HitboxRoot>();

    [SerializeField] protected float _staggerTime;
    [SerializeField] private bool _destroyOnDie;
    [SerializeField] private ParticleSystem _deathParticles;

    [SerializeField] private float _timeAfterDeath = 0.5f;
    /// <summary>
    /// Seconds spent dead, counted only while dead and compared against _timeAfterDeath.
    /// </summary>
    protected float _timeSinceDie;

    protected bool _isPlayer;

    public DamageInfoEvent damageEvent { get; protected set; } = new DamageInfoEvent();
    public DamageInfoEvent dieEvent { get; protected set; } = new DamageInfoEvent();
    public SecureEvent reviveEvent { get; protected set; } = new SecureEvent();
    public FloatEvent dotEvent { get; protected set; } = new FloatEvent();

    public float timeSinceDamage { get; protected set; }
    public float currentHealth { get; protected set; }
    public float maxHealth
    {
        get
        {
            return _maxHealth;
        }
    }
    public bool dead { get; protected set; }
    public bool staggering { get; protected set; }

    public bool hasBeenDamaged { get; protected set; }

    public bool destroyOnDie
    {
        get
        {
            return _destroyOnDie;
        }
    }

    public HitboxRoot hitboxRoot
    {
        get
        {
            return _hitboxRoot;
        }
    }

    /// <summary>
    /// When _hitboxRoots has entries, the first one decides the team and _hitboxRoot is ignored.
    /// </summary>
    public DamageTeam damageTeam
    {
        get
        {
            if (_hitboxRoots.Count > 0)
            {
                return _hitboxRoots[0].damageTeam;
            }

            return _hitboxRoot.damageTeam;
        }
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        if (_hitboxRoot != null)
        {
            _hitboxRoot.hitEvent.AddListener(DamageReceived);
        }

        foreach (HitboxRoot hb in _hitboxRoots)
        {
            hb.hitEvent.AddListener(DamageReceived);
        }

        // Player-only damage scaling and the cheat check depend on this flag.
        _isPlayer = GetBehaviour<Actor_Player>() != null;
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        currentHealth = _maxHealth;
        dead = false;
        timeSinceDamage = 0f;
        hasBeenDamaged = false;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Counts up by frame time but stops at _rechargeWaitTime + 100, so the value stays
        // bounded; with a wait of 3 it settles at 103.
        timeSinceDamage = Mathf.MoveTowards(timeSinceDamage, _rechargeWaitTime + 100f, Time.deltaTime);

        if (timeSinceDamage >= _rechargeWaitTime && !dead)
        {
            // Recharge adds _rechargeRate per second and never passes _maxHealth; for example, a
            // rate of 10 at 60 fps adds about 0.167 per frame.
            currentHealth = Mathf.MoveTowards(currentHealth, _maxHealth, _rechargeRate * Time.deltaTime);
        }

        if (timeSinceDamage < _staggerTime)
        {
            staggering = true;
        }
        else
        {
            staggering = false;
        }

        if (dead)
        {
            _timeSinceDie += Time.deltaTime;

            if (_timeSinceDie > _timeAfterDeath)
            {
                // The particles are unparented before the actor is destroyed so they can keep
                // playing, and they are removed 10 seconds later.
                if (_deathParticles != null && _destroyOnDie)
                {
                    _deathParticles.transform.parent = null;
                    _deathParticles.Play();

                    Destroy(_deathParticles.gameObject, 10f);
                }

                if (_destroyOnDie)
                {
                    Destroy(actor.gameObject);
                }
            }
        }
    }

    protected virtual bool CanReceiveDamage()
    {
        if (dead)
        {
            return false;
        }

        return true;
    }

    public virtual void DamageReceived(DamageInfo damageInfo)
    {
        if (CanReceiveDamage())
        {
            float finalAmount = damageInfo.amount;

            // Only positive amounts reset the recharge timer and get scaled. Zero or negative
            // amounts pass through unchanged, yet they still set staggering and raise damageEvent.
            if (damageInfo.amount > 0f)
            {
                timeSinceDamage = 0f;

                hasBeenDamaged = true;

                if (_isPlayer)
                {
                    // The multiplier runs from 1 when the Health stat is 0 to 0.25 at its maximum,
                    // so at full stat a 20-point hit becomes 5.
                    finalAmount *= ExtraMath.Map(Stats.health, 0f, Stats.GetMaxStatValue(Stats.StatType.Health), 1f, 0.25f);
                    
                    if (Cheats.onePunchManMode)
                    {
                        // The cheat zeroes player damage after scaling, but damageEvent is still
                        // raised.
                        finalAmount = 0f;
                    }
                }
            }

            // The scaled amount is written back so damageEvent and dieEvent listeners see what was
            // actually applied.
            damageInfo.amount = finalAmount;

            staggering = true;

            currentHealth -= damageInfo.amount;
            damageEvent.Invoke(damageInfo);

            // The small threshold treats float leftovers just above zero as death.
            if (currentHealth <= 0.0001f)
            {
                Die(damageInfo);
            }
        }
    }

    /// <summary>
    /// Takes a signed amount: negative drains health and positive heals. Unlike DamageReceived, it
    /// does not reset timeSinceDamage or set staggering, so recharge continues during damage over
    /// time.
    /// </summary>
    public virtual void ChangeHealth(float amount)
    {
        if (CanReceiveDamage())
        {
            if (amount < 0f)
            {
                hasBeenDamaged = true;
                // Listeners get the amount before player scaling.
                dotEvent.Invoke(amount);

                if (_isPlayer)
                {
                    amount *= ExtraMath.Map(Stats.health, 0f, Stats.GetMaxStatValue(Stats.StatType.Health), 1f, 0.25f);
                }
            }

            currentHealth += amount;

            if (currentHealth <= 0.0001f)
            {
                // No DamageInfo exists on this path, so a neutral, physical one with zero force
                // and no source is built for dieEvent.
                Die(new DamageInfo() { amount = amount, damageTeam = DamageTeam.Neutral, damageType = DamageType.Physical, force = Vector3.zero, source = null });
            }
        }
    }

    /// <summary>
    /// Die does not check dead itself; the callers in this class reach it only through
    /// CanReceiveDamage.
    /// </summary>
    public virtual void Die(DamageInfo damageInfo)
    {
        currentHealth = 0f;
        dead = true;
        dieEvent.Invoke(damageInfo);
    }

    /// <summary>
    /// Only a dead actor is revived; the Revive overloads act even on a living actor.
    /// </summary>
    public void TryRevive(float healthPercentage)
    {
        if (dead)
        {
            Revive(healthPercentage);
        }
    }

    public virtual void Revive()
    {
        Revive(1f);
    }

    public virtual void Revive(float healthPercentage)
    {
        // Maps a 0 to 1 fraction onto 0 to _maxHealth, so 1 restores full health.
        currentHealth = ExtraMath.Map(healthPercentage, 0f, 1f, 0f, _maxHealth);
        dead = false;

        reviveEvent.Invoke();
    }

    /// <summary>
    /// Only the cap changes; currentHealth is left as is, and recharge then moves it toward the new
    /// cap.
    /// </summary>
    public void SetMaxHealth(float newHealth)
    {
        _maxHealth = newHealth;
    }
}
