/*
 * Fires a crystal beam while ability 2 is held. Starting the beam holds movement with a zero
 * override source and adds a yaw source. Each frame of shooting, the yaw follows the flattened
 * camera-holder direction, a sphere cast forward encases each CrystalEncasable it hits, and
 * horizontal input is exposed as a turning value. Releasing the button or terminating removes the
 * sources and stops the particles. Actor_Input and Actor_Movement are used without null checks, so
 * both must be present.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Actor_CrystalShoot : ActorBehaviour
{
    [SerializeField] ParticleSystem _shootParticles = null;

    Actor_Input _input;
    Actor_Movement _movement;
    Actor_Camera _camera;
    Transform _aimer;

    RotationSource _rotationSource;
    MovementSource _movementSource;

    public bool shooting { get; private set; }

    /// <summary>
    /// Horizontal move input times 150 while shooting, so 0.5 gives 75; 0 otherwise.
    /// </summary>
    public float turning { get; private set; }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _camera = GetBehaviour<Actor_Camera>();

        if (_camera != null)
        {
            // Without a camera, the beam aims along the actor's own forward.
            _aimer = _camera.cameraHolder;
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input.inputSystem_Character.alienAbility2.down)
        {
            if (CanShoot())
            {
                // Holding the button starts shooting only once; CanShoot always returns true.
                if (!shooting)
                {
                    StartShooting();
                }
            }
        }
        else if (shooting)
        {
            StopShooting();
        }

        if (shooting)
        {
            Vector3 forward = actor.transform.forward;

            if (_aimer != null)
            {
                forward = _aimer.forward;
                forward.y = 0f;
                forward = forward.normalized;
            }

            // Yaw in degrees from the flattened aim; aiming along +X gives Atan2(1, 0), which is
            // 90.
            _rotationSource.rotation = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;

            // Crystal encase
            var hits = new List<RaycastHit>(Physics.SphereCastAll(actor.transform.position + (Vector3.up * 1.5f), 1.5f, forward, 20f, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Actor"))));
            // The cast starts 1.5 units above the actor with radius 1.5, reaches 20 units, and
            // sees only the Ground and Actor layers; sorting by distance makes encasing run
            // nearest first.
            if (hits.Count > 0)
            {
                hits.Sort((RaycastHit x, RaycastHit y) =>
                {
                    return x.distance.CompareTo(y.distance);
                });

                foreach (var hit in hits)
                {
                    var hitEncasable = hit.collider.GetComponent<CrystalEncasable>();
                    if (hitEncasable != null)
                    {
                        // Each encasable hit is encased again on every frame the beam stays on it,
                        // with 4f passed each time.
                        hitEncasable.Encase(4f);
                    }
                }
            }

            turning = _input.inputSystem_Character.moveAxis.x * 150f;
        }
        else
        {
            turning = 0f;
        }
    }

    void StartShooting()
    {
        shooting = true;

        _shootParticles.Play();

        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.CrystalShoot, MovementSource.MotionType.Override, "Crystal Shoot");
        _movement.movementGroup.AddMovementSource(_movementSource);

        // Starts from the current resolved yaw, so turning begins from the way the actor already
        // faces.
        _rotationSource = new RotationSource(_movement.yawRotationGroup.GetFinalRotation(), RotationPriorityLevel.CrystalShoot, "Crystal Shoot", 10f);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);
    }

    /// <summary>
    /// The null checks let this run when not shooting, as TerminateBehaviour does; it then only
    /// stops the particles and clears the flag.
    /// </summary>
    void StopShooting()
    {
        _shootParticles.Stop();

        shooting = false;

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }

        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        StopShooting();
    }

    bool CanShoot()
    {
        return true;
    }
}
