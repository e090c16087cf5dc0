/*
 * On a hit, damages any HitboxCollider on the struck collider. The damage carries the projectile's
 * source, its team and a force along its direction of travel.
 */
using UnityEngine;

public class ProjectileHit_Damage : ProjectileHit
{
    [SerializeField]
    private float _damage;
    [SerializeField]
    private float _force;
    [SerializeField]
    private DamageType _damageType;

    protected override void HitEventReceived(RaycastHit hit)
    {
        base.HitEventReceived(hit);
        var hitbox = hit.collider.GetComponent<HitboxCollider>();
        if (hitbox != null)
        {
            hitbox.Hit(new DamageInfo { amount = _damage, source = _projectile.sourceActor, force = _projectile.velocity.normalized * _force, damageType = _damageType, damageTeam = _projectile.damageTeam });
        }
    }

    protected override void ReflectedEventReceived()
    {
        base.ReflectedEventReceived();
        // Reflection triples the damage. Projectile raises reflectedEvent only once, so this
        // tripling happens at most once.
        _damage *= 3f;
    }
}
