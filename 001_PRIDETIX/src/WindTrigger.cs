/*
 * A trigger volume that pushes actors along its forward axis on a repeating cycle of Break,
 * PreWind and Wind phases, each lasting its set time. Each actor inside is kept in
 * _actorsBeingPushed and registered with its Actor_Wind. Update advances the cycle and sets
 * particle emission per phase. It creates additive movement sources when Wind starts and destroys
 * them when Wind ends. During Wind, a per-frame raycast against the wind decides for each actor
 * whether it is sheltered, which zeroes its push and marks it blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class WindTrigger : TriggerObject
{
    public enum WindState
    {
        Break,
        PreWind,
        Wind
    }

    /// <summary>
    /// Starts as Break, the first enum value, so the first phase change leads to PreWind.
    /// </summary>
    public WindState windState { get; private set; }

    [SerializeField]
    private float _breakTime;

    [SerializeField]
    private float _preWindTime;

    [SerializeField]
    private float _windTime;

    [SerializeField]
    private float _windPower;

    [SerializeField]
    private Collider _baseCollider;

    /// <summary>
    /// A small starting value means the cycle leaves Break and enters PreWind after about 0.1 s.
    /// </summary>
    private float _timer = 0.1f;

    /// <summary>
    /// Keys are the actors inside the volume. A null value means the actor is inside but not
    /// currently pushed.
    /// </summary>
    private Dictionary<Actor, MovementSource> _actorsBeingPushed = new Dictionary<Actor, MovementSource>();

    [SerializeField]
    private ParticleSystem _particles;
    [SerializeField]
    private float _emissionRate;

    [SerializeField]
    private bool _debugDraw;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        // Skips actors already tracked, since Add would throw and Actor_Wind would be registered
        // twice.
        if (!_actorsBeingPushed.ContainsKey(actor))
        {
            _actorsBeingPushed.Add(actor, null);

            // Entering during Wind pushes at once. Otherwise the actor waits with a null entry
            // until the next Wind phase gives it a source.
            if (windState == WindState.Wind)
            {
                MovementSource movementSource = new MovementSource(transform.forward * _windPower, null, MovementPriorityLevel.Wind, MovementSource.MotionType.Additive, "Wind");

                _actorsBeingPushed[actor] = movementSource;

                Actor_Movement actor_Movement = actor.GetBehaviour<Actor_Movement>();

                if (actor_Movement != null)
                {
                    actor_Movement.movementGroup.AddMovementSource(movementSource);
                }
            }

            Actor_Wind actor_Wind = actor.GetBehaviour<Actor_Wind>();

            if (actor_Wind != null)
            {
                actor_Wind.AddWindTrigger(this);
            }
        }
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);

        // Leaving destroys any active source, so the push stops as the actor exits.
        if (_actorsBeingPushed.ContainsKey(actor))
        {
            MovementSource foundMovementSource = _actorsBeingPushed[actor];

            if (foundMovementSource != null)
            {
                foundMovementSource.Destroy();
            }

            _actorsBeingPushed.Remove(actor);

            Actor_Wind actor_Wind = actor.GetBehaviour<Actor_Wind>();

            if (actor_Wind != null)
            {
                actor_Wind.RemoveWindTrigger(this);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (var item in new HashSet<Actor>(_actorsBeingPushed.Keys))
        {
            Actor_Wind actor_Wind = item.GetBehaviour<Actor_Wind>();

            if (actor_Wind != null)
            {
                actor_Wind.RemoveWindTrigger(this);
            }
        }

        ClearAllMovementSources();
    }

    private void Update()
    {
        // A phase changes on the first frame the countdown reaches zero, then the timer resets.
        // With break 3, pre-wind 1 and wind 2 seconds, one full cycle takes about 6 seconds.
        if (_timer <= 0)
        {
            if (windState == WindState.Break)
            {
                windState = WindState.PreWind;
                _timer = _preWindTime;

                ClearAllMovementSources();

                if (_particles != null)
                {
                    var emissionModule = _particles.emission;
                    // PreWind emits at a third of the full rate, so an _emissionRate of 30 gives
                    // about 10 particles per second.
                    emissionModule.rateOverTimeMultiplier = _emissionRate * 0.333f;
                }
            }
            else if (windState == WindState.PreWind)
            {
                windState = WindState.Wind;
                _timer = _windTime;

                if (_particles != null)
                {
                    var emissionModule = _particles.emission;
                    emissionModule.rateOverTimeMultiplier = _emissionRate;
                }

                // Each tracked actor without a source gets a new one, so actors that entered
                // during Break or PreWind are pushed from now on.
                foreach (var item in new HashSet<Actor>(_actorsBeingPushed.Keys))
                {
                    MovementSource foundMovementSource = _actorsBeingPushed[item];

                    if (foundMovementSource == null)
                    {
                        MovementSource movementSource = new MovementSource(transform.forward * _windPower, null, MovementPriorityLevel.Wind, MovementSource.MotionType.Additive, "Wind");

                        _actorsBeingPushed[item] = movementSource;

                        Actor_Movement actor_Movement = item.GetBehaviour<Actor_Movement>();

                        if (actor_Movement != null)
                        {
                            actor_Movement.movementGroup.AddMovementSource(movementSource);
                        }
                    }
                }
            }
            else if (windState == WindState.Wind)
            {
                windState = WindState.Break;
                _timer = _breakTime;

                // Break removes all pushes but keeps the actors tracked, so they are pushed again
                // at the next Wind.
                ClearAllMovementSources();

                if (_particles != null)
                {
                    var emissionModule = _particles.emission;
                    emissionModule.rateOverTimeMultiplier = 0;
                }
            }
        }
        else
        {
            _timer -= Time.deltaTime;
        }

        // The shelter check runs on every Wind frame, including the frame Wind begins.
        if (windState == WindState.Wind)
        {
            RaycastCheckAllPlayers();
        }
    }

    private void ClearAllMovementSources()
    {
        // The loop walks a copy of the keys, so assigning values through the indexer does not
        // disturb the enumeration.
        foreach (var item in new HashSet<Actor>(_actorsBeingPushed.Keys))
        {
            MovementSource foundMovementSource = _actorsBeingPushed[item];

            if (foundMovementSource != null)
            {
                foundMovementSource.Destroy();
            }

            // Entries stay, set to null rather than removed, because the actors are still inside.
            _actorsBeingPushed[item] = null;
        }
    }

    private void RaycastCheckAllPlayers()
    {
        foreach (var item in new HashSet<Actor>(_actorsBeingPushed.Keys))
        {
            MovementSource foundMovementSource = _actorsBeingPushed[item];

            if (foundMovementSource != null)
            {
                RaycastHit hitInfo;

                // The ray starts one unit above the actor and points against the wind for up to
                // 100 units, testing only the Ground layer. If the first Ground hit is
                // _baseCollider, the actor gets the full push and is unblocked. Any other Ground
                // hit zeroes the push and marks the actor blocked.
                if (Physics.Raycast(item.transform.position + Vector3.up, -transform.forward, out hitInfo, 100.0f, (1 << LayerMask.NameToLayer("Ground"))))
                {
                    if (hitInfo.collider == _baseCollider)
                    {
                        foundMovementSource.movement = transform.forward * _windPower;

                        Actor_Wind actor_Wind = item.GetBehaviour<Actor_Wind>();

                        if (actor_Wind != null)
                        {
                            actor_Wind.UnblockWindTrigger(this);
                        }
                    }
                    else
                    {
                        foundMovementSource.movement = transform.forward * 0;

                        Actor_Wind actor_Wind = item.GetBehaviour<Actor_Wind>();

                        if (actor_Wind != null)
                        {
                            actor_Wind.BlockWindTrigger(this);
                        }
                    }
                }
                else
                {
                    // Hitting no Ground collider within 100 units also counts as blocked.
                    foundMovementSource.movement = transform.forward * 0;

                    Actor_Wind actor_Wind = item.GetBehaviour<Actor_Wind>();

                    if (actor_Wind != null)
                    {
                        actor_Wind.BlockWindTrigger(this);
                    }
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (_debugDraw)
        {
            // Drawing in local space makes the unit cube follow the transform's scale. The arrow
            // starts at the back face and points along local forward.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = new Color(0.75f, 0.75f, 0.75f, 0.10f);
            Gizmos.DrawCube(Vector3.zero, Vector3.one);
            Gizmos.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

            DebugExtension.DrawArrow(-Vector3.forward * 0.5f, Vector3.forward, Color.grey);
        }
    }
}
