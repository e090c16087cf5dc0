/*
 * Drives a hovering actor through a Unity CharacterController instead of the base controller. Each
 * fixed step it raycasts for ground and adds a float height and a sine wiggle to get a target
 * height. It sets vertical speed in proportion to the gap, while lateral motion still comes from
 * the shared movement group. For an aggroed enemy, a grounded target's height raises the hover
 * floor. Teleport suspends movement for its duration through a flag that ApplyFinalMovement
 * checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_MovementHover : Actor_Movement
{
    [SerializeField] private CharacterController _characterController;
    [SerializeField] private float _floatHeight;
    [SerializeField] private float _heightWiggleAmount = 1f;
    [SerializeField] private float _heightWiggleFrequency = 1f;

    private float _currentFallSpeed;
    private RaycastHit _groundHit;
    private RaycastHit _ceilingHit;
    private Perlin _perlin;
    private float _timer = 0f;
    private Actor_Enemy _enemy;
    private float _baseHeight = 0f;
    /// <summary>
    /// Last height seen for a grounded aggro target; it keeps its old value while the target is
    /// airborne.
    /// </summary>
    private float _aggroTargetHeight = 0f;
    private bool _teleporting;
    private float _overrideFallSpeed;

    public override void InitializeBehaviour(Actor newActor)
    {
        _perlin = new Perlin();
    }
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _enemy = GetBehaviour<Actor_Enemy>();
    }
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Phase of the wiggle sine wave. It runs at twice real time and wraps to zero once past
        // 10000.
        _timer += Time.deltaTime * 2f;
        if (_timer > 10000)
            _timer = 0;
    }

    protected override void ApplyFinalMovement()
    {
        Vector3 finalMovement = movementGroup.GetFinalMovement();

        // A gravity freeze replaces the height-seeking speed with the value last passed to
        // OverrideFallSpeed.
        if(gravityFreezeGroup.GravityFrozen())
            _currentFallSpeed = _overrideFallSpeed;
        else
        {
            float endHeight = 0f;

            // The ray starts one unit above the actor, so ground at or just above its feet is
            // still found, and it hits only the Ground layer up to 1000 units down. On a miss, a
            // grounded aggro target's height is used; failing that, the previous base height
            // stays.
            if (Physics.Raycast(actor.transform.position + Vector3.up, Vector3.down, out _groundHit, 1000f, 1 << LayerMask.NameToLayer("Ground")))
            {
                _baseHeight = _groundHit.point.y;

                // Use a minimum height based on that of the aggroed character if it is grounded. Helps prevent enemies floating in the air
                if (_enemy != null && _enemy.aggroed)
                {
                    if (_enemy.aggroTarget.GetBehaviour<Actor_Movement>() != null && _enemy.aggroTarget.GetBehaviour<Actor_Movement>().IsGrounded())
                        _aggroTargetHeight = _enemy.aggroTarget.transform.position.y;

                    _baseHeight = Mathf.Max(_baseHeight, _aggroTargetHeight);
                }
            }
            else if(_enemy != null && _enemy.aggroed && _enemy.aggroTarget.GetBehaviour<Actor_Movement>() != null && _enemy.aggroTarget.GetBehaviour<Actor_Movement>().IsGrounded())
                _baseHeight = _enemy.aggroTarget.transform.position.y;

            // The wiggle is clamped to between -2 and 2, whatever _heightWiggleAmount is.
            float wiggle = Mathf.Sin(_timer * _heightWiggleFrequency) * _heightWiggleAmount;
            wiggle = Mathf.Clamp(wiggle, -2f, 2f);
            endHeight = _baseHeight + _floatHeight + wiggle;

            // Vertical speed is four times the height gap, so the actor eases in: 2 units below
            // the target gives 8 units per second upward, and 0.5 units gives 2.
            _currentFallSpeed = (endHeight - actor.transform.position.y) * 4f;
        }

        // No Move call happens while teleporting, so the position set by the teleport routine is
        // left alone.
        if (!_teleporting)
        {
            if (CanMove())
                _characterController.Move(new Vector3(finalMovement.x, _currentFallSpeed, finalMovement.z) * Time.fixedDeltaTime);
            else
                _characterController.Move(new Vector3(0f, 0f, 0f) * Time.fixedDeltaTime);
        }
    }

    public override bool IsGrounded()
    {
        return _characterController.isGrounded;
    }
    public void OverrideFallSpeed(float value)
    {
        _overrideFallSpeed = value;
    }

    /// <summary>
    /// Unlike the base class, this disables the controller on any death, whether or not
    /// destroyOnDie is set.
    /// </summary>
    protected override void UpdateColliderState()
    {
        if (_healthAndDeath != null && _healthAndDeath.dead)
            _characterController.enabled = false;
        else
            _characterController.enabled = true;
    }

    /// <summary>
    /// Calls made while a teleport is running are ignored.
    /// </summary>
    public virtual void Teleport(Vector3 newPosition, float downTime)
    {
        if(!_teleporting)
            StartCoroutine(TeleportRoutine(newPosition, downTime));
    }
    /// <summary>
    /// Half the down time passes before the move and half after, with the controller disabled
    /// throughout. The flag clears one frame after the controller is re-enabled. For example, a
    /// down time of 1 moves the actor at 0.5 s and resumes movement at 1 s.
    /// </summary>
    private IEnumerator TeleportRoutine(Vector3 newPosition, float downTime)
    {
        _teleporting = true;
        _characterController.enabled = false;
        yield return new WaitForSeconds(downTime / 2f);
        actor.transform.position = newPosition;
        yield return new WaitForSeconds(downTime / 2f);
        _characterController.enabled = true;

        yield return null;
        _teleporting = false;
    }
    public void SetHoverHeight(float newHeight)
    {
        _floatHeight = newHeight;
    }
}
