/*
 * Spawns a projectile that can be aimed at a chosen target. Initialize caches the parent actor's
 * enemy, player and movement behaviours, then resolves a target once. Each sample then turns this
 * object toward that target and passes the new yaw to an optional movement disabler, a particle
 * transform and the actor's movement. When the event fires, it instantiates the prefab, gives the
 * Projectile its source actor and raises instantiateEvent with the new instance.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class AttackAction_Projectile : AttackAction_Instantiate
{
    [SerializeField]
    private AttackAction_DisableMovement _movementDisablerToAlign;
    [SerializeField]
    private Transform _particleSystemToAlign;

    private Actor_Enemy _enemy;
    private Actor_Player _player;
    private Actor_Movement _movement;
    /// <summary>
    /// Stays null when no target is found, and that turns aiming off.
    /// </summary>
    private Actor _target;

    [SerializeField]
    private bool _targeting = true;

    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);

        if (parentAttack.parentActor != null)
        {
            _enemy = parentAttack.parentActor.GetBehaviour<Actor_Enemy>();
            _player = parentAttack.parentActor.GetBehaviour<Actor_Player>();
            _movement = parentAttack.parentActor.GetBehaviour<Actor_Movement>();
        }

        FindTarget();
    }

    /// <summary>
    /// An enemy uses its aggro target only while aggroed. A player prefers the targeting
    /// behaviour's current target and otherwise scores every enemy. This runs only from Initialize,
    /// so a target that appears later is not picked up.
    /// </summary>
    private void FindTarget()
    {
        if (_enemy != null)
        {
            if (_enemy.aggroed)
            {
                _target = _enemy.aggroTarget;
            }
        }
        else if (_player != null)
        {
            var targeting = _parentAttack.parentActor.GetBehaviour<Actor_Targeting>();
            bool targetFound = false;
            if (targeting != null && targeting.targeting)
            {
                    _target = targeting.currentTarget.actor;
                targetFound = true;
            }
            // If we can't find a good target, manually search for one
            if (!targetFound)
            {
                // Each candidate's score adds two linear falloffs, each 1 at zero and 0 at the
                // limit, so the most it can reach is 2. For example, an enemy 25 units away and 45
                // degrees off the actor's yaw scores 0.5 + 0.5 = 1. Only enemies nearer than 50
                // units and within 90 degrees are considered.
                float bestScore = -1;
                Actor_Enemy bestEnemy = null;
                foreach (var enemy in Actor_Enemy.allEnemies)
                {
                    var distance = Vector3.Distance(enemy.transform.position, transform.position);
                    var angle = (enemy.transform.position - transform.position).XZ().AngleInDegrees();
                    // DeltaAngle folds the difference between the flat direction's angle and the
                    // actor's yaw into the range -180 to 180, and Abs makes it 0 to 180.
                    angle = Mathf.Abs(Mathf.DeltaAngle(angle, _parentAttack.parentActor.transform.eulerAngles.y));
                    if (distance < 50 && angle < 90)
                    {
                        float score = 0;
                        score += ExtraMath.Map(distance, 0, 50, 1, 0);
                        score += ExtraMath.Map(angle, 0, 90, 1, 0);
                        if (score > bestScore)
                        {
                            bestScore = score;
                            bestEnemy = enemy;
                            targetFound = true;
                        }
                    }
                }
                if (targetFound) {
                    _target = bestEnemy.actor;
                }
            }
        }
    }

    public override void SampleTime(float currentTime)
    {
        base.SampleTime(currentTime);
        if (!_eventTriggered && _targeting && _target != null)
        {
            AlignToTarget();
        }
    }

    private void AlignToTarget()
    {
        // Aims at a point 1.5 units above the target's origin, and uses world up so the rotation
        // has no roll.
        transform.rotation = Quaternion.LookRotation((_target.transform.position + Vector3.up * 1.5f) - transform.position, Vector3.up);
        if (_movementDisablerToAlign != null)
        {
            _movementDisablerToAlign.AlignRotation(transform.rotation.eulerAngles.y);
        }
        if (_particleSystemToAlign != null)
        {
            _particleSystemToAlign.rotation = transform.rotation;
        }
        if (_movement != null)
        {
            _movement.AlignInputYaw(transform.rotation.eulerAngles.y);
        }
    }

    protected override void TriggerEvent()
    {
        GameObject newInstance = null;
        // When parented, the instance follows this transform. Otherwise it starts at the current
        // position and rotation and moves on its own.
        if (_parentToActor)
        {
            newInstance = Instantiate(_prefab, transform);
        }
        else
        {
            newInstance = Instantiate(_prefab, transform.position, transform.rotation);
        }
        // The prefab must carry a Projectile component, because the result is used directly. The
        // source actor is what a reflected projectile turns back toward.
        newInstance.GetComponent<Projectile>().InitializeActor(_parentAttack.parentActor);
        instantiateEvent.Invoke(newInstance);
    }

    public override Color GetActionColor()
    {
        return Color.grey;
    }
}
