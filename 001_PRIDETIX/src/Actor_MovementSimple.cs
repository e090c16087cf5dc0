/*
 * Moves an actor with a Unity CharacterController and integrates its own fall speed instead of
 * handing gravity to a controller. Each fixed step it checks for steep ground, then either keeps a
 * grounded actor pressed down or accelerates a falling one. It then moves by the combined lateral
 * movement plus that fall speed. Jump sets an upward fall speed, which later steps pull back down.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_MovementSimple : Actor_Movement
{
    [SerializeField] protected CharacterController _characterController;
    [SerializeField] protected CharControlEvents_Actor _characterControllerEvents;

    public SecureEvent jumpEvent { get; private set; } = new SecureEvent();
    public bool onSlope { get; protected set; }
    public CharacterController characterController { get { return _characterController; } }

    protected float _currentGravity;
    protected float _currentFallSpeed;
    protected float _timeSinceJump;

    public override void InitializeBehaviour(Actor newActor)
    {
        _currentGravity = _gravity;
    }

    protected override void ApplyFinalMovement()
    {
        Vector3 finalMovement = movementGroup.GetFinalMovement();

        if (gravityFreezeGroup.GravityFrozen())
        {
            _currentGravity = 0f;
            _currentFallSpeed = finalMovement.y;
        }
        else
            _currentGravity = _gravity;

        // Std gravity application
        CheckOnSlope();
        // When grounded, off slopes and more than 0.1 s after a jump, the fall speed is pinned to
        // -gravity. Otherwise it moves toward a limit of -80 at gravity per second, so gravity 20
        // at a 0.02 s step changes it by 0.4. The 0.1 s wait keeps a fresh jump from being
        // cancelled while the controller still reports ground.
        if (_characterController.isGrounded && _timeSinceJump > 0.1f && !onSlope)
            _currentFallSpeed = -_currentGravity;
        else
            _currentFallSpeed = Mathf.MoveTowards(_currentFallSpeed, -80f, Time.fixedDeltaTime * _currentGravity);

        if (CanMove())
            _characterController.Move(new Vector3(finalMovement.x, _currentFallSpeed, finalMovement.z) * Time.fixedDeltaTime);
        else
            _characterController.Move(new Vector3(0f, _currentFallSpeed, 0f) * Time.fixedDeltaTime);

        // Capped at 10, so the timer stops growing once long past any jump.
        _timeSinceJump = Mathf.MoveTowards(_timeSinceJump, 10f, Time.deltaTime);
    }

    protected override bool CanJump()
    {
        if (!_characterController.isGrounded)
            return false;
        if (gravityFreezeGroup.GravityFrozen())
            return false;

        return true;
    }
    protected override void UpdateColliderState()
    {
        if (_healthAndDeath != null && _healthAndDeath.dead && _healthAndDeath.destroyOnDie)
            _characterController.enabled = false;
        else
            _characterController.enabled = true;
    }
    public override void Jump(float jumpPower)
    {
        _currentFallSpeed = jumpPower;
        _timeSinceJump = 0f;
        jumpEvent.Invoke();
    }

    public override bool IsGrounded()
    {
        return _characterController.isGrounded;
    }
    protected virtual void CheckOnSlope()
    {
        onSlope = false;
        // Ground whose normal is more than 45° from straight up counts as a slope.
        if (IsGrounded() && _characterControllerEvents != null)
        {
            if(Vector3.Angle(_characterControllerEvents.hitNormal, Vector3.up) > 45f)
            {
                onSlope = true;
            }
        }
    }
}
