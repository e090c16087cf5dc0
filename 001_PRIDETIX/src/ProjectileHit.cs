/*
 * Base listener that subscribes to its Projectile's hit event in Start. It subscribes to the
 * reflected event only if that projectile can be reflected. Subclasses override the empty
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileHit : MonoBehaviour
{
    [SerializeField]
    protected Projectile _projectile;

    protected virtual void Start()
    {
        _projectile.projectileHitEvent.AddListener(HitEventReceived);
        if (_projectile.canBeReflected)
        {
            _projectile.reflectedEvent.AddListener(ReflectedEventReceived);
        }
    }

    protected virtual void HitEventReceived(RaycastHit hit)
    {

    }

    protected virtual void ReflectedEventReceived()
    {

    }
}
