/*
 * Extends health handling for characters that move. A hit adds a knockback movement source that
 * shrinks over the stagger time, then turns additive and is removed. Death adds movement and yaw
 * sources that hold the character still, facing back along the killing force, and Revive removes
 * them. Damage is also blocked while dodging or while a conversation stops gameplay. The revive
 * input restores the character, and health is printed when the actor is in debug mode.
 */
using UnityEngine;

public class Actor_HealthAndDeath_Character : Actor_HealthAndDeath
{
    [SerializeField] private float _movementRecoverySpeed;
    [SerializeField] private float _additiveMovementMaximum;

    private Actor_Movement _movement;
    private Actor_Conversation _conversation;

    private MovementSource _damageMovementSource;
    private MovementSource _deadMovementSource;
    private RotationSource _damageRotationSource;
    private RotationSource _deadRotationSource;

    private Actor_Input _input;
    private Actor_Dodge _dodge;

    private float _timeSinceHit;
    private float _damageAngle;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _conversation = GetBehaviour<Actor_Conversation>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // The large start value keeps UpdateBehaviour out of its knockback branch, which reads
        // _damageMovementSource, until a hit has created that source.
        _timeSinceHit = 1000f;
    }

    public override void DamageReceived(DamageInfo damageInfo)
    {
        // Base damage runs first, so a killing hit sets dead and the CanReceiveDamage check below
        // then skips the knockback.
        base.DamageReceived(damageInfo);

        if (CanReceiveDamage())
        {
            // Any earlier knockback is removed so that only one hit source is active at a time.
            if (_damageMovementSource != null)
            {
                _damageMovementSource.Destroy();

                _damageMovementSource = null;
            }

            if (_damageRotationSource != null)
            {
                _damageRotationSource.Destroy();

                _damageRotationSource = null;
            }

            if (_movement != null)
            {
                _timeSinceHit = 0f;

                Vector3 hitDir = damageInfo.force;

                // The hit's force vector becomes an Override movement at GetHit priority.
                _damageMovementSource = new MovementSource(hitDir, null, MovementPriorityLevel.GetHit, MovementSource.MotionType.Override, "Take Damage");

                _movement.movementGroup.AddMovementSource(_damageMovementSource);
            }
        }
    }

    /// <summary>
    /// Dodging and a gameplay-stopping conversation block damage on top of the base rules.
    /// </summary>
    protected override bool CanReceiveDamage()
    {
        if (_dodge != null && _dodge.dodging)
        {
            return false;
        }

        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        if (dead)
        {
            return false;
        }

        return base.CanReceiveDamage();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // During stagger the knockback shrinks toward zero at _movementRecoverySpeed per second.
        // Once its size drops below _additiveMovementMaximum it switches from Override to
        // Additive.
        if (_timeSinceHit < _staggerTime)
        {
            _damageMovementSource.movement = Vector3.MoveTowards(_damageMovementSource.movement, Vector3.zero, Time.deltaTime * _movementRecoverySpeed);

            _timeSinceHit += Time.deltaTime;

            if (_damageMovementSource.movement.magnitude < _additiveMovementMaximum)
            {
                _damageMovementSource.motionType = MovementSource.MotionType.Additive;
            }
        }
        else
        {
            // After the stagger time, the hit sources are destroyed and their fields cleared.
            if (_damageRotationSource != null)
            {
                _damageRotationSource.Destroy();

                _damageRotationSource = null;
            }

            if (_damageMovementSource != null)
            {
                _damageMovementSource.Destroy();

                _damageMovementSource = null;
            }
        }

        // Revive() restores full health whether or not the character is dead.
        if (_input != null && _input.inputSystem_Character.revive.onDown)
        {
            Revive();
        }

        UpdateDebug();
    }

    public override void Die(DamageInfo damageInfo)
    {
        // Base sets dead and raises dieEvent before the movement locks are added.
        base.Die(damageInfo);

        // Any earlier death sources are removed before new ones are added.
        if (_deadMovementSource != null)
        {
            _deadMovementSource.Destroy();

            _deadMovementSource = null;
        }

        if (_deadRotationSource != null)
        {
            _deadRotationSource.Destroy();

            _deadRotationSource = null;
        }

        if (_movement != null)
        {
            // Zero movement at Dead priority holds the character in place.
            _deadMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Dead, MovementSource.MotionType.Override, "Dead");

            _movement.movementGroup.AddMovementSource(_deadMovementSource);

            Vector3 fromDir = damageInfo.force;

            fromDir.y = 0f;

            fromDir = fromDir.normalized;

            // Atan2(x, z) gives the yaw the flattened force points along, and adding 180 turns the
            // character to face back along it. A force of (0, 0, 5) gives 0 + 180 = 180. A purely
            // vertical or zero force normalizes to zero, giving Atan2(0, 0) = 0 and so a yaw of
            // 180.
            float newYaw = Mathf.Atan2(fromDir.x, fromDir.z) * Mathf.Rad2Deg + 180f;

            _deadRotationSource = new RotationSource(newYaw, RotationPriorityLevel.Dead, "Dead", -1f);

            _movement.yawRotationGroup.AddRotationSource(_deadRotationSource);

            _movement.AlignInputYaw(newYaw);
        }
    }

    public override void Revive(float healthPercentage)
    {
        // Base restores health and raises reviveEvent before the death locks are released.
        base.Revive(healthPercentage);

        if (_deadMovementSource != null)
        {
            _deadMovementSource.Destroy();

            _deadMovementSource = null;
        }

        if (_deadRotationSource != null)
        {
            _deadRotationSource.Destroy();

            _deadRotationSource = null;
        }
    }

    /// <summary>
    /// Sets the team on the single root and on each listed root, so the damageTeam getter agrees
    /// whichever root it reads.
    /// </summary>
    public void AssignDamageTeam(DamageTeam newDamageTeam)
    {
        _hitboxRoot.AssignDamageTeam(newDamageTeam);

        foreach (HitboxRoot hb in _hitboxRoots)
        {
            hb.AssignDamageTeam(newDamageTeam);
        }
    }

    void UpdateDebug()
    {
        if (actor.debug)
        {
            Actor_Debug debugger = GetBehaviour<Actor_Debug>();

            if (debugger != null)
            {
                debugger.DisplayText("\nHealth: " + currentHealth.ToString("0.00") + " / " + _maxHealth.ToString("0.00"));
            }
        }
    }
}
