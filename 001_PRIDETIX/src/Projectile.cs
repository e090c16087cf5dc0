/*
 * Moves a projectile once it is fired. Each Update gets the next point from GetNextPosition,
 * stores the step as velocity, box-casts along it against the Ground and Hitbox layers, and moves
 * only when nothing counts as a hit. A valid hit raises projectileHitEvent for ProjectileHit
 * listeners. Touching a reflector of another team switches the damage team, turns the projectile
 * toward its source, and raises reflectedEvent at most once. Firing schedules destruction after 15
 * seconds, and destruction executes the configured game event triggers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileHitEvent : PRIDETIX.Common.Utility.SecureEvent<RaycastHit> { }

public class Projectile : MonoBehaviour
{
    [SerializeField]
    private bool _fireOnStart;
    [SerializeField]
    private Vector2 _size;
    [SerializeField]
    private DamageTeam _damageTeam;
    [SerializeField]
    private bool _canBeReflected;
    [SerializeField]
    private List<PRIDETIX.Common.GameEvents.GameEventTrigger> _triggersOnDie;

    public ProjectileHitEvent projectileHitEvent { get; protected set; } = new ProjectileHitEvent();
    public PRIDETIX.Common.Utility.SecureEvent reflectedEvent { get; private set; } = new PRIDETIX.Common.Utility.SecureEvent();

    protected bool _fired;
    /// <summary>
    /// Keeps reflectedEvent and Reflected from running more than once, even when the projectile is
    /// reflected again.
    /// </summary>
    protected bool _reflected;

    public bool canBeReflected
    {
        get
        {
            return _canBeReflected;
        }
    }

    public Actor sourceActor { get; protected set; }

    public Vector3 velocity { get; protected set; }

    public DamageTeam damageTeam
    {
        get
        {
            return _damageTeam;
        }
    }

    protected virtual void Start()
    {
        if (_fireOnStart)
        {
            Fire();
        }
    }

    protected virtual void Update()
    {
        if (_fired)
        {
            Move();
        }
    }

    private void OnDestroy()
    {
        PRIDETIX.Common.GameEvents.GameEventManager.Execute(_triggersOnDie);
    }

    public virtual void Fire()
    {
        _fired = true;
        Destroy(gameObject, 15);
    }

    public virtual void InitializeActor(Actor newSourceActor)
    {
        sourceActor = newSourceActor;
    }

    /// <summary>
    /// The base version returns the current position, which gives zero velocity, so subclasses must
    /// override it for the projectile to move.
    /// </summary>
    protected virtual Vector3 GetNextPosition()
    {
        return transform.position;
    }

    protected virtual void Move()
    {
        Vector3 newPos = GetNextPosition();
        // velocity is the displacement for this frame, not per second. For example, speed 20 at 60
        // frames per second gives about 0.333 units, so the cast covers about 0.433.
        velocity = (newPos - transform.position);
        if (!CheckHit())
        {
            transform.position = newPos;
        }
    }

    protected virtual bool CheckHit()
    {
        RaycastHit hit;
        // The box uses _size as half-extents with a thin depth of 0.05. The cast reaches 0.1 past
        // the step so contacts just ahead are caught.
        if (Physics.BoxCast(transform.position, new Vector3(_size.x, _size.y, 0.05f), velocity.normalized, out hit, transform.rotation, velocity.magnitude + 0.1f, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Hitbox")))
        {
            bool canHit = true;
            bool reflected = false;
            var hitbox = hit.collider.GetComponent<HitboxCollider>();
            if (hitbox != null)
            {
                // Hitboxes this team cannot damage do not stop the projectile, so it passes
                // through them. Colliders without a HitboxCollider, such as ground, still count as
                // hits.
                if (!HitboxRoot.CanDamageTeam(hitbox.root.damageTeam, damageTeam))
                {
                    canHit = false;
                }
            }
            if (_canBeReflected)
            {
                var reflector = hit.collider.GetComponent<ProjectileReflector>();
                if (reflector != null)
                {
                    // A reflector already matching this team only sets reflected, so the
                    // projectile passes through it instead of reflecting again.
                    if (reflector.newDamageTeam != damageTeam)
                    {
                        //We reflected this projectile!
                        _damageTeam = reflector.newDamageTeam;

                        if (sourceActor == null)
                        {
                            transform.rotation = Quaternion.LookRotation(-transform.forward, Vector3.up);
                        }
                        else
                        {
                            // Aims one unit above the source actor. With no source, the projectile
                            // simply reverses direction.
                            transform.rotation = Quaternion.LookRotation(sourceActor.transform.position + Vector3.up - transform.position, Vector3.up);
                        }

                        if (!_reflected)
                        {
                            _reflected = true;
                            reflectedEvent.Invoke();
                            Reflected();
                        }
                    }
                    reflected = true;
                }
            }
            // Returning true skips this frame's move, so the projectile stays where it is when Hit
            // runs.
            if (canHit && !reflected)
            {
                Hit(hit);
                return true;
            }
        }
        return false;
    }

    protected virtual void Reflected()
    {

    }

    protected virtual void Hit(RaycastHit hit)
    {
        projectileHitEvent.Invoke(hit);
    }

    private void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        float boxLength = 0;
        if (Application.isPlaying && _fired)
        {
            boxLength = velocity.magnitude + 0.1f;
        }
        // The gizmo doubles _size because BoxCast takes half-extents, and stretches the box
        // forward by the cast length while the projectile is in flight.
        Gizmos.DrawWireCube(Vector3.zero + Vector3.forward * boxLength * 0.5f, new Vector3(_size.x * 2f, _size.y * 2f, boxLength));
    }
}
