/*
 * Damages anything on the Hitbox physics layer that overlaps this object's volume while the
 * attack's time is inside this action's range. In-range samples enable the hurtbox and run
 * CheckHurtbox. SingleHit mode checks on every sample and remembers which roots it has struck.
 * DamageOverTime mode checks once per damage interval. CheckHurtbox filters colliders by shape and
 * by any reflector standing between attacker and target. HitHitbox then scales the damage,
 * delivers it if the teams allow, and plays feedback. Leaving the range disables the hurtbox,
 * plays the miss sound if nothing was hit, and clears the hit set.
 */
using System.Collections.Generic;
using FMODUnity;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class AttackAction_Hurtbox : AttackAction_Range
{
    /// <summary>
    /// Thickness of the shell kept by the Ringish shape. Its absolute value is subtracted from the
    /// outer radius, so 0.1 on a scale of 4 keeps a shell from radius 1.9 to 2.
    /// </summary>
    [SerializeField] private float _ringWidth = 0.1f;

    [SerializeField] private HurtboxType _hurtboxType;
    [SerializeField] private HurtboxShape _shape;
    [SerializeField] private float _damageAmount;
    /// <summary>
    /// Seconds between damage ticks in DamageOverTime mode; SingleHit ignores it.
    /// </summary>
    [SerializeField] private float _damageFrequency;
    [SerializeField] private float _force;
    [SerializeField] private DamageType _damageType;
    [SerializeField] private DamageTeam _damageTeam;
    /// <summary>
    /// For player-owned attacks, the power stat, taken over 0 to its maximum, is mapped onto a
    /// multiplier from 1 to 5. A base of 10 becomes 10 at zero power and 50 at full power.
    /// Non-player attacks return the base unchanged. Crit, cheat and rage multipliers are applied
    /// later in HitHitbox.
    /// </summary>
    public float scaledDamageAmount
    {
        get
        {
            if (_isPlayer)
            {
                return _damageAmount * ExtraMath.Map(Stats.power, 0, Stats.GetMaxStatValue(Stats.StatType.Power), 1, 5);
            }

            return _damageAmount;
        }
    }

    [SerializeField] private CameraShakeType _cameraShakeType;
    [SerializeField] private float _cameraShakeAmount = 0f;

    [SerializeField] private ParticleSystem _particlesOnHit;

    [EventRef, SerializeField] private string _fmodEventOnHit;
    [EventRef, SerializeField] private string _fmodEventOnMiss;

    /// <summary>
    /// Editor preview time set by GUISampleTime and read by OnDrawGizmos outside play mode; -1
    /// places it before any range.
    /// </summary>
    private float _guiTime = -1.0f;

    /// <summary>
    /// Crit chance endpoints: zero luck gives a 2% chance and maximum luck gives 15%.
    /// </summary>
    private Vector2 _critChanceRange = new Vector2(0.02f, 0.15f);

    /// <summary>
    /// Roots already struck in the current enabled window, so SingleHit damages each HitboxRoot at
    /// most once even when several of its colliders overlap. The set is cleared when the hurtbox
    /// enables and when it disables.
    /// </summary>
    private HashSet<HitboxRoot> _hitHitboxes;
    /// <summary>
    /// Time of the last damage-over-time tick; it starts at 0.
    /// </summary>
    private float _lastDamageTime;
    private bool _hurtboxEnabled = false;

    private bool _cameraShakeTriggered = false;

    /// <summary>
    /// Set by any successful hit and checked on range exit to decide whether the miss sound plays.
    /// </summary>
    private bool _contactMade;

    /// <summary>
    /// Decided in Initialize by whether the parent actor has an Actor_Player behaviour; it gates
    /// stat scaling and crits.
    /// </summary>
    private bool _isPlayer;

    /// <summary>
    /// Must run before any sampling, because it creates the hit set that ResetHitboxCache clears.
    /// An attack with no parent actor is treated as non-player.
    /// </summary>
    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);

        _hitHitboxes = new HashSet<HitboxRoot>();

        if (parentAttack.parentActor == null)
        {
            _isPlayer = false;
        }
        else
        {
            _isPlayer = parentAttack.parentActor.GetBehaviour<Actor_Player>() != null;
        }
    }

    protected override void SampleTimeInRange(float currentTime)
    {
        base.SampleTimeInRange(currentTime);

        // The first in-range sample after being outside the range opens a fresh window with an
        // empty hit set.
        if (!_hurtboxEnabled)
        {
            _hurtboxEnabled = true;

            ResetHitboxCache();
        }

        // SingleHit queries on every sample; the hit set keeps repeated overlaps from dealing
        // damage again.
        if (_hurtboxType == HurtboxType.SingleHit)
        {
            CheckHurtbox();

            // With Always, the shake does not wait for contact, and the triggered flag limits it
            // to the first such sample.
            if (_cameraShakeType == CameraShakeType.Always && !_cameraShakeTriggered)
            {
                TriggerCameraShake();
            }
        }
        else if (_hurtboxType == HurtboxType.DamageOverTime)
        {
            // A tick happens once at least _damageFrequency seconds have passed since the last
            // one. With 0.25 and a last tick at 1.0, a sample at 1.1 does nothing, while one at
            // 1.3 deals damage and records 1.3. Each tick hits every overlapping collider again.
            if (currentTime - _lastDamageTime >= _damageFrequency)
            {
                CheckHurtbox();

                // Unlike SingleHit, Always shakes on every tick without checking the flag.
                if (_cameraShakeType == CameraShakeType.Always)
                {
                    TriggerCameraShake();
                }

                _lastDamageTime = currentTime;
            }
            else
            {
                ResetHitboxCache();
            }
        }
    }
    protected override void SampleTimeOutsideRange(float currentTime)
    {
        base.SampleTimeOutsideRange(currentTime);

        // Only the change from enabled to disabled does work, so further out-of-range samples do
        // nothing.
        if (_hurtboxEnabled)
        {
            _hurtboxEnabled = false;

            // The miss sound plays at the actor's position, or at the attack object's position
            // when there is no actor.
            if (!_contactMade && !string.IsNullOrEmpty(_fmodEventOnMiss))
            {
                if (_parentAttack.parentActor == null)
                {
                    RuntimeManager.PlayOneShot(_fmodEventOnMiss, _parentAttack.transform.position);
                }
                else
                {
                    RuntimeManager.PlayOneShot(_fmodEventOnMiss, _parentAttack.parentActor.transform.position);
                }
            }

            ResetHitboxCache();
        }
    }

    private void ResetHitboxCache()
    {
        _hitHitboxes.Clear();
    }

    private void CheckHurtbox()
    {
        // Reference point for reflector distance comparisons only; the overlap queries themselves
        // use this object's transform.
        Vector3 rootPosition = transform.position;

        if (_parentAttack != null && _parentAttack.parentActor != null)
        {
            rootPosition = _parentAttack.parentActor.transform.position; // Potentially not accurate
        }

        // Box half-extents are half the local scale, so the queried volume is the unit cube under
        // this transform, as OnDrawGizmos draws it.
        if (_shape == HurtboxShape.Box)
        {
            Collider[] results = Physics.OverlapBox(transform.position, transform.localScale * 0.5f, transform.rotation, 1 << LayerMask.NameToLayer("Hitbox"));

            // The first pass records at most one reflector: the first one found in the results.
            bool thereARefelctor = false;

            Vector3 reflectorPosition = Vector3.zero;
            foreach (Collider collider in results)
            {
                ProjectileReflector asReflector = collider.GetComponent<ProjectileReflector>();

                if (asReflector != null)
                {
                    thereARefelctor = true;
                    reflectorPosition = asReflector.transform.position;
                    break;
                }
            }

            foreach (Collider collider in results)
            {
                HitboxCollider asBaseActorHitbox = collider.GetComponent<HitboxCollider>();

                if (asBaseActorHitbox != null)
                {
                    // Skips targets farther from the root on the XZ plane than the reflector, so
                    // the reflector shields whatever is behind it. With the reflector 2 units
                    // away, a target 3 away is skipped and one 1.5 away is hit. A HitboxCollider
                    // on the reflector's own object sits at the same distance, so it is not
                    // skipped and reaches HitHitbox.
                    if (thereARefelctor == true && Vector2.Distance(rootPosition.XZ(), reflectorPosition.XZ()) < Vector2.Distance(rootPosition.XZ(), asBaseActorHitbox.transform.position.XZ()))
                    {
                        continue;
                    }

                    // SingleHit deduplicates by root. DamageOverTime hits per collider, so a
                    // target with several hitbox colliders is hit once per collider on each tick.
                    if (_hurtboxType == HurtboxType.SingleHit)
                    {
                        if (!_hitHitboxes.Contains(asBaseActorHitbox.root))
                        {
                            HitHitbox(asBaseActorHitbox);
                            _hitHitboxes.Add(asBaseActorHitbox.root);
                        }
                    }
                    else if (_hurtboxType == HurtboxType.DamageOverTime)
                    {
                        HitHitbox(asBaseActorHitbox);
                    }
                }
            }
        }
        else if (_shape == HurtboxShape.Sphere)
        {
            // The sphere radius is half the largest scale axis, so a scale of (2, 1, 4) gives
            // radius 2.
            Collider[] results = Physics.OverlapSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f,
                1 << LayerMask.NameToLayer("Hitbox"));

            bool thereARefelctor = false;

            Vector3 reflectorPosition = Vector3.zero;
            foreach (Collider collider in results)
            {
                ProjectileReflector asReflector = collider.GetComponent<ProjectileReflector>();

                if (asReflector != null)
                {
                    thereARefelctor = true;
                    reflectorPosition = asReflector.transform.position;
                    break;
                }
            }

            foreach (Collider collider in results)
            {
                HitboxCollider asBaseActorHitbox = collider.GetComponent<HitboxCollider>();

                if (asBaseActorHitbox != null)
                {
                    if (thereARefelctor == true && Vector2.Distance(rootPosition.XZ(), reflectorPosition.XZ()) < Vector2.Distance(rootPosition.XZ(), asBaseActorHitbox.transform.position.XZ()))
                    {
                        continue;
                    }

                    if (_hurtboxType == HurtboxType.SingleHit)
                    {
                        if (!_hitHitboxes.Contains(asBaseActorHitbox.root))
                        {
                            HitHitbox(asBaseActorHitbox);
                            _hitHitboxes.Add(asBaseActorHitbox.root);
                        }
                    }
                    else if (_hurtboxType == HurtboxType.DamageOverTime)
                    {
                        HitHitbox(asBaseActorHitbox);
                    }
                }
            }
        }
        else if (_shape == HurtboxShape.Cylinderish)
        {
            // Cylinderish keeps only colliders that overlap both the sphere and the box. With
            // scale (4, 1, 4) the sphere has radius 2 and the box a half-height of 0.5, so their
            // intersection is a flat round slab.
            Collider[] possibleHitboxes = Physics.OverlapSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f,
                1 << LayerMask.NameToLayer("Hitbox"));

            HashSet<Collider> actualHitboxes = new HashSet<Collider>(Physics.OverlapBox(
                transform.position,
                transform.localScale * 0.5f,
                transform.rotation,
                1 << LayerMask.NameToLayer("Hitbox")));

            bool thereARefelctor = false;

            Vector3 reflectorPosition = Vector3.zero;
            foreach (Collider collider in possibleHitboxes)
            {
                // Reflectors count only when they lie in both volumes.
                if (actualHitboxes.Contains(collider))
                {
                    ProjectileReflector asReflector = collider.GetComponent<ProjectileReflector>();

                    if (asReflector != null)
                    {
                        thereARefelctor = true;
                        reflectorPosition = asReflector.transform.position;
                        break;
                    }
                }
            }

            foreach (Collider collider in possibleHitboxes)
            {
                if (actualHitboxes.Contains(collider))
                {
                    HitboxCollider asBaseActorHitbox = collider.GetComponent<HitboxCollider>();

                    if (asBaseActorHitbox != null)
                    {
                        if (thereARefelctor == true && Vector2.Distance(rootPosition.XZ(), reflectorPosition.XZ()) < Vector2.Distance(rootPosition.XZ(), asBaseActorHitbox.transform.position.XZ()))
                        {
                            continue;
                        }

                        if (_hurtboxType == HurtboxType.SingleHit)
                        {
                            if (!_hitHitboxes.Contains(asBaseActorHitbox.root))
                            {
                                HitHitbox(asBaseActorHitbox);
                                _hitHitboxes.Add(asBaseActorHitbox.root);
                            }
                        }
                        else if (_hurtboxType == HurtboxType.DamageOverTime)
                        {
                            HitHitbox(asBaseActorHitbox);
                        }
                    }
                }
            }
        }
        else if (_shape == HurtboxShape.Ringish)
        {
            // Ringish works like Cylinderish but also drops any collider that touches an inner
            // sphere of radius outer minus |_ringWidth|. Only colliders lying wholly in the outer
            // shell remain.
            Collider[] possibleHitboxes = Physics.OverlapSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f,
                1 << LayerMask.NameToLayer("Hitbox"));

            HashSet<Collider> ignoredHitboxes = new HashSet<Collider>(Physics.OverlapSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f - Mathf.Abs(_ringWidth),
                1 << LayerMask.NameToLayer("Hitbox")));

            HashSet<Collider> actualHitboxes = new HashSet<Collider>(Physics.OverlapBox(
                transform.position,
                transform.localScale * 0.5f,
                transform.rotation,
                1 << LayerMask.NameToLayer("Hitbox")));

            bool thereARefelctor = false;

            Vector3 reflectorPosition = Vector3.zero;
            foreach (Collider collider in possibleHitboxes)
            {
                if (actualHitboxes.Contains(collider) && !ignoredHitboxes.Contains(collider))
                {
                    ProjectileReflector asReflector = collider.GetComponent<ProjectileReflector>();

                    if (asReflector != null)
                    {
                        thereARefelctor = true;
                        reflectorPosition = asReflector.transform.position;
                        break;
                    }
                }
            }

            foreach (Collider collider in possibleHitboxes)
            {
                if (actualHitboxes.Contains(collider) && !ignoredHitboxes.Contains(collider))
                {
                    HitboxCollider asBaseActorHitbox = collider.GetComponent<HitboxCollider>();

                    if (asBaseActorHitbox != null)
                    {
                        if (thereARefelctor == true && Vector2.Distance(rootPosition.XZ(), reflectorPosition.XZ()) < Vector2.Distance(rootPosition.XZ(), asBaseActorHitbox.transform.position.XZ()))
                        {
                            continue;
                        }

                        if (_hurtboxType == HurtboxType.SingleHit)
                        {
                            if (!_hitHitboxes.Contains(asBaseActorHitbox.root))
                            {
                                HitHitbox(asBaseActorHitbox);
                                _hitHitboxes.Add(asBaseActorHitbox.root);
                            }
                        }
                        else if (_hurtboxType == HurtboxType.DamageOverTime)
                        {
                            HitHitbox(asBaseActorHitbox);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves one collider: knockback on the attacker if it struck a reflector, horizontal force,
    /// scaled damage, then the hit and its feedback if the teams allow.
    /// </summary>
    private void HitHitbox(HitboxCollider hitboxCollider)
    {
        // Striking a reflector pushes the attacker back. The attacker's own hitbox root receives
        // zero damage and a force of 15 pointing from the reflector toward the attacker, credited
        // to the reflector's actor and team. This runs before the team check below and does not
        // depend on it.
        if (hitboxCollider.GetComponent<ProjectileReflector>() != null && _parentAttack != null && _parentAttack.parentActor != null && _parentAttack.parentActor.GetBehaviour<Actor_HealthAndDeath>() != null)
        {
            _parentAttack.parentActor.GetBehaviour<Actor_HealthAndDeath>().hitboxRoot.Hit(new DamageInfo()
            {
                amount = 0,
                crit = false,
                damageTeam = hitboxCollider.root.damageTeam,
                force = (_parentAttack.parentActor.transform.position - hitboxCollider.transform.position).normalized * 15.0f,
                source = hitboxCollider.root.parentActor,
                directionalModifierApplied = false,
                damageType = DamageType.Physical,
                shockStun = false,
            });
        }

        // Force points from the attacker, or from the attack object when there is no actor, toward
        // the target. Its y is zeroed before normalizing, so the knockback is purely horizontal
        // with length _force.
        Vector3 actualForce = Vector3.zero;
        if (_parentAttack.parentActor== null)
        {
            actualForce = hitboxCollider.transform.position - _parentAttack.transform.position;
        }
        else
        {
            actualForce = hitboxCollider.transform.position - _parentAttack.parentActor.transform.position;
        }
        actualForce.y = 0;
        actualForce = actualForce.normalized * _force;

        // Player damage is applied in this order: power-scaled base, doubled on a crit, then the
        // cheat and rage multipliers. Example: base 10 at full power gives 50, a crit makes 100,
        // and an enraged roar with multiplier 1.5 makes 150.
        float actualDamageAmount = scaledDamageAmount;
        bool didCrit = false;
        // Stat scaling here
        if (_isPlayer)
        {
            // Random.value lies in [0, 1], so the chance of a crit equals critChanceCap.
            float critChance = UnityEngine.Random.value;
            float critChanceCap = ExtraMath.Map(Stats.luck, 0, Stats.GetMaxStatValue(Stats.StatType.Luck), _critChanceRange.x, _critChanceRange.y);
            if (critChance < critChanceCap)
            {
                actualDamageAmount *= 2;
                didCrit = true; // Double damage for crits
            }

            // CHEATS
            if (Cheats.onePunchManMode == true)
            {
                actualDamageAmount *= 10000;
            }

            // Roar    
            if (_parentAttack.parentActor != null)
            {
                Actor_Roar roar = _parentAttack.parentActor.GetBehaviour<Actor_Roar>();

                if (roar != null && roar.enraged)
                {
                    actualDamageAmount *= roar.damageMultiplier;
                }
            }
        }

        DamageInfo info = new DamageInfo
        {
            amount = actualDamageAmount,
            source = _parentAttack.parentActor,
            force = actualForce,
            damageType = _damageType,
            damageTeam = _damageTeam,
            crit = didCrit,
        };

        // Everything below, including marking contact, happens only when the target's team accepts
        // damage from _damageTeam. A hit blocked here has still triggered any reflector knockback
        // above.
        if (HitboxRoot.CanDamageTeam(hitboxCollider.root.damageTeam, _damageTeam) == true)
        {
            hitboxCollider.Hit(info);

            if (_parentAttack.parentActor != null)
            {
                Actor_Attack asActorAttack = _parentAttack.parentActor.GetBehaviour<Actor_Attack>();

                if (asActorAttack != null)
                {
                    // Notifies listeners on the attacker's Actor_Attack with the same DamageInfo
                    // that was dealt.
                    asActorAttack.attackLandedEvent.Invoke(info);
                }
            }

            // OnHit shakes the attacker's camera once, then shakes the victim's camera on every
            // hit if the victim has one.
            if (_cameraShakeType == CameraShakeType.OnHit)
            {
                if (!_cameraShakeTriggered)
                {
                    TriggerCameraShake();
                }

                if (hitboxCollider.root.parentActor != null)
                {
                    Actor_Camera2 otherCamera = hitboxCollider.root.parentActor.GetBehaviour<Actor_Camera2>();

                    if (otherCamera != null)
                    {
                        otherCamera.ShakeCamera(_cameraShakeAmount);
                    }
                }
            }

            if (_particlesOnHit != null)
            {
                _particlesOnHit.Play();
            }

            _contactMade = true;
            if (hitboxCollider.root.DirectionalModifierApplied(info) == false && string.IsNullOrEmpty(_fmodEventOnHit) == false)
            {
                if (_parentAttack.parentActor == null)
                {
                    RuntimeManager.PlayOneShot(_fmodEventOnHit, _parentAttack.transform.position);
                }
                else
                {
                    RuntimeManager.PlayOneShot(_fmodEventOnHit, _parentAttack.parentActor.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// The flag is set even when there is no actor, which is the case with no camera to shake.
    /// </summary>
    private void TriggerCameraShake()
    {
        _cameraShakeTriggered = true;
        if (_parentAttack.parentActor != null)
        {
            Actor_Camera2 myCamera = _parentAttack.parentActor.GetBehaviour<Actor_Camera2>();

            if (myCamera != null)
            {
                myCamera.ShakeCamera(_cameraShakeAmount);
            }
        }
    }

    /// <summary>
    /// Keeps the preview time so OnDrawGizmos can colour the volume outside play mode.
    /// </summary>
    public override void GUISampleTime(float time)
    {
        base.GUISampleTime(time);
        _guiTime = time;
    }

    /// <summary>
    /// Colours the volume green while the relevant time is inside the range and red otherwise. The
    /// box is a unit cube under the local matrix, matching the OverlapBox extents. Spheres are
    /// drawn in world space with the radii the queries use, so Cylinderish and Ringish show both
    /// volumes, and Ringish adds its excluded inner sphere.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            if (_range.InRange(_previousTime))
            {
                Gizmos.color = new Color(0, 1, 0, 0.25f);
            }
            else
            {
                Gizmos.color = new Color(1, 0, 0, 0.25f);
            }
        }
        else
        {
            if (_range.InRange(_guiTime))
            {
                Gizmos.color = new Color(0, 1, 0, 0.25f);
            }
            else
            {
                Gizmos.color = new Color(1, 0, 0, 0.25f);
            }
        }

        Gizmos.matrix = transform.localToWorldMatrix;
        if (_shape == HurtboxShape.Box || _shape == HurtboxShape.Cylinderish || _shape == HurtboxShape.Ringish)
        {
            Gizmos.DrawCube(Vector3.zero, Vector3.one);
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
        }
        if (_shape == HurtboxShape.Sphere || _shape == HurtboxShape.Cylinderish || _shape == HurtboxShape.Ringish)
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.DrawSphere(
                transform.position, Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f);
            Gizmos.DrawWireSphere(
                transform.position, Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f);
        }
        if (_shape == HurtboxShape.Ringish)
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.DrawSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f - Mathf.Abs(_ringWidth));
            Gizmos.DrawWireSphere(
                transform.position,
                Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z) * 0.5f - Mathf.Abs(_ringWidth));
        }
    }

    public override Color GetActionColor()
    {
        return Color.red;
    }

    /// <summary>
    /// Query volume used by CheckHurtbox and drawn by OnDrawGizmos.
    /// </summary>
    public enum HurtboxShape
    {
        Box,
        Sphere,
        Cylinderish,
        Ringish,
    }

    /// <summary>
    /// SingleHit hits each root once per enabled window; DamageOverTime hits again on every tick.
    /// </summary>
    public enum HurtboxType
    {
        SingleHit,
        DamageOverTime,
    }

    /// <summary>
    /// None skips shaking, OnHit shakes on successful hits, and Always shakes during sampling
    /// whether or not anything is hit.
    /// </summary>
    public enum CameraShakeType
    {
        None,
        OnHit,
        Always,
    }
}
