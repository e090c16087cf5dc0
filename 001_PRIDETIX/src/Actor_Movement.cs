/*
 * Turns the movement, gravity-freeze and yaw requests that other behaviours register on an actor
 * into commands for a CustomCharacterController and into the actor's rotation. Each fixed step
 * first enables or disables colliders, then applies the combined movement and gravity, then
 * smooths the yaw toward the combined target. CanJump and CanMove query the behaviours found in
 * AssignActorReferences, and any of those may be absent. Subclasses override the movement,
 * collider, grounding and jump steps to drive a different controller.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_Movement : ActorBehaviour
{
    public enum MovementSpeedType
    {
        Idle, Walk, Run
    }
    /// <summary>
    /// Other behaviours add sources to these groups; this class only reads their combined results,
    /// once per fixed step.
    /// </summary>
    public MovementSourceGroup movementGroup { get; protected set; } = new MovementSourceGroup();
    public GravityFreezeGroup gravityFreezeGroup { get; private set; } = new GravityFreezeGroup();
    public RotationSourceGroup yawRotationGroup { get; protected set; } = new RotationSourceGroup();
    public FloatEvent alignYawInputEvent { get; protected set; } = new FloatEvent();

    [SerializeField] protected CustomCharacterController _customCharacterController;
    /// <summary>
    /// Restored to the controller on every fixed step in which no gravity freeze is active, so
    /// lifting a freeze brings gravity back at once.
    /// </summary>
    [SerializeField] protected float _gravity;

    public float targetYawAngle { get; protected set; }
    public MovementSpeedType movementSpeedType { get; protected set; }
    public CustomCharacterController customCharacterController { get { return _customCharacterController; } }

    protected float _currentYawAngle;
    /// <summary>
    /// Kept between SmoothDampAngle calls, which carry the turning speed across steps so the
    /// smoothing stays continuous.
    /// </summary>
    protected float _yawAngleVelocity;
    protected Actor_HealthAndDeath _healthAndDeath;
    protected Actor_Debug _debug;
    protected Actor_LordDecibel _lordDecibel;
    protected Actor_Attack _attack;
    protected Actor_FireShoot _fireShoot;
    protected Actor_HeavyPickUp _heavyPickUp;
    private Actor_Transformation _transformation;

    /// <summary>
    /// Any lookup may come back null, so every later use of these references checks for null first.
    /// </summary>
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _debug = GetBehaviour<Actor_Debug>();
        _lordDecibel = GetBehaviour<Actor_LordDecibel>();
        _attack = GetBehaviour<Actor_Attack>();
        _fireShoot = GetBehaviour<Actor_FireShoot>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
    }
    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _customCharacterController.SetGravity(_gravity);
    }
    public override void FixedUpdateBehaviour()
    {
        // The order in each fixed step is collider state, then translation, then rotation.
        UpdateColliderState();
        ApplyFinalMovement();
        ApplyYawRotation();
    }
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if(_debug != null)
            _debug.DisplayText(string.Format("Current Position: ({0}, {1}, {2})", actor.transform.position.x.ToString("0.00"), actor.transform.position.y.ToString("0.00"), actor.transform.position.z.ToString("0.00")));
    }

    protected virtual void UpdateColliderState()
    {
        if (_healthAndDeath != null && _healthAndDeath.dead && _healthAndDeath.destroyOnDie)
            _customCharacterController.DisableColliders();
        else
            _customCharacterController.EnableColliders();
    }
    protected virtual void ApplyFinalMovement()
    {
        Vector3 finalMovement = movementGroup.GetFinalMovement();

        // While any freeze is active, gravity is zeroed and the vertical part of the combined
        // movement is handed over directly as the fall speed.
        if (gravityFreezeGroup.GravityFrozen())
        {
            _customCharacterController.SetGravity(0f);
            _customCharacterController.SetFallSpeed(finalMovement.y);
        }
        else
            _customCharacterController.SetGravity(_gravity);

        // Pass through the laterial movement information
        if (CanMove())
            _customCharacterController.SetLateralVelocity(finalMovement.x, finalMovement.z);
        else
            _customCharacterController.SetLateralVelocity(0f, 0f);
    }
    protected virtual void ApplyYawRotation()
    {
        float finalSmoothing = yawRotationGroup.GetFinalSmoothing();
        targetYawAngle = yawRotationGroup.GetFinalRotation();

        // A smoothing near zero snaps the yaw. Otherwise the smoothing is divided by 100 to give
        // SmoothDampAngle's time in seconds, so a smoothing of 20 reaches the target in roughly
        // 0.2 s.
        if (finalSmoothing <= 0.0001f)
            _currentYawAngle = targetYawAngle;
        else
            _currentYawAngle = Mathf.SmoothDampAngle(_currentYawAngle, targetYawAngle, ref _yawAngleVelocity, finalSmoothing / 100f, Mathf.Infinity, Time.fixedDeltaTime);

        // Only yaw is written; pitch and roll are reset to zero on every fixed step.
        actor.transform.rotation = Quaternion.Euler(0f, _currentYawAngle, 0f);
    }

    public virtual bool IsGrounded()
    {
        return _customCharacterController.grounded;
    }
    /// <summary>
    /// Returns whether the jump actually started, so callers can react only to real jumps.
    /// </summary>
    public virtual bool TryJump(float jumpPower)
    {
        if (CanJump())
        {
            Jump(jumpPower);
            return true;
        }
        else
            return false;
    }
    public virtual void Jump(float jumpPower)
    {
        _customCharacterController.Jump(jumpPower);
    }
    /// <summary>
    /// Only stores the value; nothing in this class reads it.
    /// </summary>
    public virtual void SetMovementSpeedType(MovementSpeedType newMovementSpeedType)
    {
        movementSpeedType = newMovementSpeedType;
    }
    /// <summary>
    /// Only raises the event; what the yaw is used for is up to its subscribers.
    /// </summary>
    public virtual void AlignInputYaw(float yawRotation)
    {
        alignYawInputEvent.Invoke(yawRotation);
    }

    /// <summary>
    /// A jump needs ground contact within the last 0.15 s, at least 0.25 s since the previous jump,
    /// no slope, no gravity freeze and none of the listed behaviours busy. For example, pressing
    /// jump 0.1 s after walking off a ledge still passes the first check.
    /// </summary>
    protected virtual bool CanJump()
    {
        if (_customCharacterController.timeSinceGrounded > 0.15f)
            return false;
        if(_customCharacterController.timeSinceJump < 0.25f)
            return false;
        if (_customCharacterController.onSlope)
            return false;
        if (gravityFreezeGroup.GravityFrozen())
            return false;

        if (_attack != null && _attack.attacking)
            return false;
        if (_fireShoot != null && _fireShoot.shooting)
            return false;
        if (_lordDecibel != null)
        {
            if (_lordDecibel.inTrance)
                return false;
            if (_lordDecibel.boogieing)
                return false;
            if (_lordDecibel.grabbing)
                return false;
        }
        if (_transformation != null && _transformation.selectionWheelOpen)
            return false;
        if (_heavyPickUp != null && _heavyPickUp.doingAnything)
            return false;

        return true;
    }
    /// <summary>
    /// Only death blocks movement in this class.
    /// </summary>
    protected virtual bool CanMove()
    {
        if (_healthAndDeath != null && _healthAndDeath.dead)
            return false;

        return true;
    }
}
