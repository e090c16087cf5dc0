/*
 * Handles a heavy object that an Actor picks up, carries and then throws in an arc toward a target
 * point, damaging actors it hits and breaking on impact after a throw. PickUp turns off collisions
 * between the object and the holder's colliders and adds the object to
 * Actor_Camera2.blockerIgnoreObjects. Release records the start and target points, and from then
 * on Update moves the object along a spinning arc. Once the flight passes halfway, the holder's
 * collisions and the camera entry are restored. OnCollisionEnter deals damage while the object is
 * carried or thrown. A thrown object also fires its break triggers, plays its sound and particles,
 * and destroys itself.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class HeavyPickUp : MonoBehaviour
{
    public float pivotOffset { get { return _pivotOffset; } }
    [SerializeField] private float _pivotOffset = default;

    /// <summary>
    /// True from PickUp until Release.
    /// </summary>
    public bool pickedUp { get; private set; }
    /// <summary>
    /// Never cleared once set, so the object stays in flight until a collision or the timeout
    /// destroys it.
    /// </summary>
    public bool released { get; private set; }

    public Actor holdingActor { get { return _holdingActor; } }

    [SerializeField] private List<GameEventTrigger> _gameEventTriggers = default;
    [SerializeField] private List<GameEventTrigger> _gameEventTriggersOnBreak = default;

    [SerializeField] private AnimationCurve _heightCurve = default;

    [EventRef]
    [SerializeField] private string _destroyEvent = default;
    [SerializeField] private ParticleSystem _destroyParticles = default;

    public bool canThrow { get { return _canThrow; } }
    [SerializeField] private bool _canThrow = true;

    [SerializeField] private HeavyPickUpType _type = default;
    public HeavyPickUpType type { get { return _type; } }

    private bool _cameraIgnored = false;
    /// <summary>
    /// Flight progress rather than seconds: 0 is the start point and 1 is the target. It is also
    /// reset on PickUp.
    /// </summary>
    private float _timeSinceRelease = default;
    /// <summary>
    /// Kept after Release and used as the damage source until flight progress passes 0.5.
    /// </summary>
    private Actor _holdingActor = default;
    private bool _firstPickup = false;
    private Vector3 _startingPosition = default;
    private Vector3 _targetPosition = default;
    private bool _usingEndZone = false;

    public void PickUp(Actor actor)
    {
        _holdingActor = actor;

        Collider[] actorColliders = _holdingActor.GetComponents<Collider>();
        foreach (Collider c in actorColliders)
        {
            // Stops the carrier's own colliders from hitting the object while it is held. Update
            // turns these collisions back on after the throw.
            Physics.IgnoreCollision(c, GetComponent<Collider>());
        }

        Actor_Camera2.blockerIgnoreObjects.Add(gameObject);

        _timeSinceRelease = 0;
        pickedUp = true;
        _cameraIgnored = true;

        // Only the first pickup fires _gameEventTriggers. Later pickups of the same object fire
        // nothing.
        if(_firstPickup == false)
        {
            _firstPickup = true;
            GameEventManager.Execute(_gameEventTriggers);
        }
    }

    public void Release(Vector3 targetPosition, bool usingEndZone = false)
    {
        _startingPosition = transform.position;
        _targetPosition = targetPosition;
        _timeSinceRelease = 0;
        pickedUp = false;
        released = true;
        _usingEndZone = usingEndZone;
    }

    private void Update()
    {
        if(released)
        {
            transform.Rotate(360 * Time.deltaTime, 0, 0, Space.Self);
            // Progress rises 1.666 per second, so the target (1) is reached after about 0.6 s. For
            // example, after 0.3 s progress is about 0.5. Progress is capped at 101 and
            // LerpUnclamped keeps going past the target along the same line.
            _timeSinceRelease = Mathf.MoveTowards(_timeSinceRelease, 101, Time.deltaTime * 1.666f);
            Vector3 pos = Vector3.LerpUnclamped(_startingPosition, _targetPosition, _timeSinceRelease);
            // The height curve is sampled at the same progress value and doubled to lift the
            // object off the straight line.
            pos.y += _heightCurve.Evaluate(_timeSinceRelease) * 2;
            transform.position = pos;
            // This block runs every frame past the halfway point. The holder is set to null the
            // first time, so the colliders are restored only once.
            if(_timeSinceRelease > 0.5f)
            {
                if(_holdingActor != null)
                {
                    Collider[] actorColliders = _holdingActor.GetComponents<Collider>();
                    foreach(Collider c in actorColliders)
                    {
                        Physics.IgnoreCollision(c, GetComponent<Collider>(), false);
                    }

                    _holdingActor = null;
                }
                Actor_Camera2.blockerIgnoreObjects.Remove(gameObject);
                _cameraIgnored = false;
            }
            // If nothing is hit, progress reaches 100 after about 60 s and the object is removed.
            if(_timeSinceRelease >= 100)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(pickedUp || released)
        {
            Actor actor = collision.collider.GetComponent<Actor>();
            if(actor != null)
            {
                // Players are not damaged unless Multiplayer.canAttackEachOther allows it.
                if(actor.GetBehaviour<Actor_Player>() != null && Multiplayer.canAttackEachOther == false)
                {
                    return;
                }

                Actor_HealthAndDeath health = actor.GetBehaviour<Actor_HealthAndDeath>();
                if(health != null)
                {
                    // The force always has magnitude 10. For a throw it points horizontally from
                    // the start point toward the target. While carried it points along the
                    // object's forward, and the hit character is also shoved 4 units.
                    Vector3 direction = Vector3.forward * 10;

                    if(released)
                    {
                        Vector3 delta = new Vector3(_targetPosition.x - _startingPosition.x, 0, _targetPosition.z - _startingPosition.z);
                        direction = delta.normalized * 10;
                    }
                    else
                    {
                        direction = transform.forward * 10;
                        CharacterController characterController = actor.GetComponent<CharacterController>();
                        if(characterController != null)
                        {
                            characterController.Move(transform.forward * 4);
                        }
                    }

                    // Damage is a fixed 3. The source is null once a throw has passed progress
                    // 0.5.
                    health.DamageReceived(new DamageInfo { amount = 3, force = direction, damageTeam = DamageTeam.Player1, source = _holdingActor, directionalModifierApplied = false });
                }
            }

            if(released)
            {
                // Throws aimed at an end zone skip the break triggers.
                if(_usingEndZone == false)
                {
                    GameEventManager.Execute(_gameEventTriggersOnBreak);
                }
                if(string.IsNullOrEmpty(_destroyEvent) == false)
                {
                    RuntimeManager.PlayOneShot(_destroyEvent, transform.position);
                }

                if(_destroyParticles != null)
                {
                    // The particles are detached so they outlive this object's Destroy, and are
                    // cleaned up 5 s later.
                    _destroyParticles.transform.parent = null;
                    _destroyParticles.Play();
                    Destroy(_destroyParticles.gameObject, 5.0f);
                }

                // Any collision during a throw breaks the object, whether or not an actor was hit.
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        // Covers an object destroyed while carried or early in flight, before Update has removed
        // it from the list.
        Actor_Camera2.blockerIgnoreObjects.Remove(gameObject);
    }

    private void OnDrawGizmosSelected()
    {
        PRIDETIX.Common.Utility.DebugExtension.DrawCircle(transform.position + transform.up * _pivotOffset, transform.up, Color.red, 0.5f);
    }

    public void SetCanThrow(bool state)
    {
        _canThrow = state;
    }
}
