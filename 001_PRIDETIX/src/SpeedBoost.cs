/*
 * A trigger pad that launches a qualifying actor along an arc in the pad's forward direction. Each
 * running boost is tracked per actor as a SpeedBoostInstance, which holds the coroutine and the
 * movement, gravity-freeze and rotation overrides it added. The coroutine moves the rigidbody each
 * fixed step until progress reaches 1 or the actor teleports. It then removes those overrides and
 * the dictionary entry, which lets the actor boost again. OnDestroy tears down any boosts still
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.GameEvents.GameTypeEvents;

public class SpeedBoost : TriggerObject
{
    [SerializeField]
    AnimationCurve _arc;

    [SerializeField]
    private float _speed;

    [SerializeField]
    private float _height;

    [SerializeField]
    private float _distance;

    [SerializeField]
    private float _finalHeightOffset;

    public override bool CanTrigger(Actor actor)
    {
        Actor_SuperSpeed actor_SuperSpeed = actor.GetBehaviour<Actor_SuperSpeed>();

        Actor_Scooter actor_Scooter = actor.GetBehaviour<Actor_Scooter>();

        if (actor_SuperSpeed == null && actor_Scooter == null)
        {
            return false;
        }

        // An actor with both behaviours needs both active: super speed in a state other than None,
        // and the scooter enabled.
        if (actor_SuperSpeed != null)
        {
            if (actor_SuperSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.None)
            {
                return false;
            }
        }

        if (actor_Scooter != null)
        {
            if (!actor_Scooter.scooterEnabled)
            {
                return false;
            }
        }


        // One boost per actor at a time, and the entry is removed only when the routine finishes
        // or is cancelled.
        if (_boostInstances.ContainsKey(actor))
        {
            return false;
        }

        // DeltaAngle gives the shortest signed difference. Yaws of 350 and 20 differ by 30 and
        // pass, while yaws of 0 and 135 differ by 135 and fail.
        if (Mathf.Abs(Mathf.DeltaAngle(actor.transform.eulerAngles.y, transform.eulerAngles.y)) > 90)
        {
            return false;
        }

        return base.CanTrigger(actor);
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        BeginBoost(actor);
    }

    public override void UpdateInTrigger(Actor actor)
    {
        base.UpdateInTrigger(actor);

        // Rechecking every frame lets an actor already inside be launched once it qualifies, for
        // example after turning on super speed, without leaving and re-entering.
        if (CanTrigger(actor))
        {
            TriggerAction(actor);
        }
    }

    private Dictionary<Actor, SpeedBoostInstance> _boostInstances = new Dictionary<Actor, SpeedBoostInstance>();

    /// <summary>
    /// Gathers everything one boost added so CancelBoost can undo it in one call. Each part is
    /// null-checked because the overrides exist only when the actor has Actor_Movement.
    /// </summary>
    private class SpeedBoostInstance
    {
        public SpeedBoost parentSpeedBoost;
        public IEnumerator boostRoutine;

        public MovementSource movementSource;
        public GravityFreeze gravityFreeze;
        public RotationSource rotationSource;

        public void CancelBoost()
        {
            if (boostRoutine != null)
            {
                parentSpeedBoost.StopCoroutine(boostRoutine);
            }

            if (movementSource != null)
            {
                movementSource.Destroy();
            }

            if (gravityFreeze != null)
            {
                gravityFreeze.Destroy();
            }

            if (rotationSource != null)
            {
                rotationSource.Destroy();
            }
        }
    }

    private void BeginBoost(Actor actor)
    {
        SpeedBoostInstance speedBoostInstance = new SpeedBoostInstance();
        speedBoostInstance.parentSpeedBoost = this;

        // Dictionary.Add throws on a duplicate key, which CanTrigger's ContainsKey check rules
        // out.
        _boostInstances.Add(actor, speedBoostInstance);

        // The entry must exist before the coroutine starts, because BoostRoutine reads it back by
        // actor on its first step. Keeping the IEnumerator lets CancelBoost stop this exact
        // routine.
        speedBoostInstance.boostRoutine = BoostRoutine(actor);
        StartCoroutine(speedBoostInstance.boostRoutine);
    }

    private IEnumerator BoostRoutine(Actor actor)
    {
        Actor_Teleport teleport = actor.GetBehaviour<Actor_Teleport>();
        Rigidbody actorRigidbody = actor.GetComponent<Rigidbody>();
        SpeedBoostInstance speedBoostInstance = _boostInstances[actor];

        Actor_Movement actor_Movement = actor.GetBehaviour<Actor_Movement>();
        Actor_SuperSpeed actor_SuperSpeed = actor.GetBehaviour<Actor_SuperSpeed>();
        Actor_Scooter actor_Scooter = actor.GetBehaviour<Actor_Scooter>();

        // Flattening forward keeps a tilted pad from adding vertical travel, so height comes only
        // from the arc and offset.
        Vector3 boostDir = transform.forward;
        boostDir.y = 0.0f;
        boostDir = boostDir.normalized;

        // With an arc ending at 0, _finalHeightOffset 2 and _distance 20, the landing point is 2
        // above the pad and 20 ahead along flattened forward.
        Vector3 finalPoint = transform.position + (Vector3.up * (_arc.Evaluate(1.0f) * _height + _finalHeightOffset)) + (boostDir * _distance);
        Vector3 startingPoint = actor.transform.position;

        if (actor_Movement != null)
        {
            // While the routine sets positions directly, a zero override movement, a gravity
            // freeze and a rotation facing the landing point are all registered at SpeedBoost
            // priority.
            speedBoostInstance.movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.SpeedBoost, MovementSource.MotionType.Override, "Speed Boost");
            actor_Movement.movementGroup.AddMovementSource(speedBoostInstance.movementSource);

            speedBoostInstance.gravityFreeze = new GravityFreeze("Speed Boost");
            actor_Movement.gravityFreezeGroup.AddGravityFreeze(speedBoostInstance.gravityFreeze);

            float direction = (finalPoint - actor.transform.position).XZ().AngleInDegrees();
            speedBoostInstance.rotationSource = new RotationSource(direction, RotationPriorityLevel.SpeedBoost, "Speed Boost");
            actor_Movement.yawRotationGroup.AddRotationSource(speedBoostInstance.rotationSource);
        }

        if (actor_SuperSpeed != null)
        {
            actor_SuperSpeed.BeginSpeedBoost();
        }

        float speedModifier = 1f;

        if (actor_Scooter != null)
        {
            actor_Scooter.speedBoostEvent.Invoke();

            actor_Movement.Jump(0.1f);

            // Scooter boosts run at 0.666 speed, so they take about 1.5 times as long.
            speedModifier = 0.666f;
        }

        float timer = 0;
        while (timer < 1)
        {
            // Each step adds step time times speed over distance. With distance 20, speed 40 and a
            // 0.02 s step, each step adds 0.04, so the flight takes 25 steps, or 0.5 s.
            timer += Time.fixedDeltaTime / _distance * _speed * speedModifier;

            if (actorRigidbody != null)
            {
                Vector3 newPosition = actorRigidbody.position;

                // X and Z blend from where the actor started. Y is measured from the pad's height
                // plus the arc and a linearly growing share of the final offset.
                newPosition.x = Mathf.Lerp(startingPoint.x, finalPoint.x, timer);
                newPosition.z = Mathf.Lerp(startingPoint.z, finalPoint.z, timer);
                newPosition.y = transform.position.y + _arc.Evaluate(timer) * _height + (_finalHeightOffset * timer);
                actorRigidbody.MovePosition(newPosition);
                // Waiting for the fixed update paces the loop with physics, matching the
                // fixedDeltaTime used for progress.
                yield return new WaitForFixedUpdate();
            }

            if (teleport != null)
            {
                // A teleport mid-flight cancels the boost at once, so the routine stops pulling
                // the actor back onto its old path.
                if (teleport.teleporting)
                {
                    speedBoostInstance.CancelBoost();
                    _boostInstances.Remove(actor);

                    if (actor_SuperSpeed != null)
                    {
                        actor_SuperSpeed.EndSpeedBoost();
                    }
                    yield break;
                }
            }
        }

        // Normal completion mirrors the teleport branch: it ends the super-speed boost, removes
        // the overrides and frees the actor for another boost.
        if (actor_SuperSpeed != null)
        {
            actor_SuperSpeed.EndSpeedBoost();
        }

        speedBoostInstance.CancelBoost();

        _boostInstances.Remove(actor);
    }

    private void OnDestroy()
    {
        // Undoes each running boost, so no actor keeps the override, gravity freeze or rotation
        // after the pad is gone.
        foreach (var item in _boostInstances.Keys)
        {
            if (_boostInstances[item] != null)
            {
                _boostInstances[item].CancelBoost();
                Actor_SuperSpeed actor_SuperSpeed = item.GetBehaviour<Actor_SuperSpeed>();

                if (actor_SuperSpeed != null)
                {
                    actor_SuperSpeed.EndSpeedBoost();
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Vector3 start = transform.position;

        int points = 10;

        // Draws the flight path from the pad through eleven points at progress 0, 0.1, up to 1,
        // ending with a circle at the landing spot.
        for (int i = 0; i <= points; i++)
        {
            float progress = ExtraMath.Map(i, 0.0f, points, 0.0f, 1.0f);
            Vector3 boostDir = transform.forward;
            boostDir.y = 0.0f;
            boostDir = boostDir.normalized;

            Vector3 point = transform.position + (Vector3.up * (_arc.Evaluate(progress) * _height + (_finalHeightOffset * progress))) + (boostDir * _distance * progress);
            Debug.DrawLine(start, point);
            start = point;
        }

        DebugExtension.DebugCircle(start, 1f, 0, true);
    }
}
