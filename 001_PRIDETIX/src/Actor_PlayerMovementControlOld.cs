/*
 * Turns the player's move, jump, dodge and walk inputs into movement and yaw requests for
 * Actor_MovementOld. AssignActorReferences looks up sibling behaviours. InitializeBehaviour then
 * registers one override movement source and one yaw rotation source with the movement component,
 * and each UpdateBehaviour rewrites those sources from the current input. Lateral movement is
 * smoothed twice, first in camera-relative space and then in world space, and the resulting speed
 * picks the reported speed type. A static velocity carries the last movement of a terminated
 * controller into the next one that initializes.
 */
using UnityEngine;
using UnityEngine.Events;

using PRIDETIX.Common.Conditions;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

/// <summary>
/// Controls the player's movement and rotation
/// </summary>
public class Actor_PlayerMovementControlOld : ActorBehaviour
{
    [SerializeField] protected float _walkSpeed;
    [SerializeField] protected float _runSpeed;
    [SerializeField] protected float _sprintSpeed;
    [SerializeField] protected float _jumpPower;

    [SerializeField] protected float _acceleration;
    [SerializeField] protected float _deceleration;

    [SerializeField] protected bool _landStun;

    [SerializeField] protected GameEventData _teleportEvent;

    /// <summary>
    /// Set only through AssignCameraYawRotator; while it is null, the input axes are used as world
    /// directions unchanged.
    /// </summary>
    protected Transform _cameraYawRotator;
    protected Actor_Input _input;
    protected Actor_MovementOld _movement;
    protected Actor_Targeting _targeting;
    protected Actor_Dodge _dodge;
    protected Actor_Conversation _conversation;
    protected Actor_Transformation _transformation;

    protected MovementSource _userInputMovement;
    protected RotationSource _userInputRotation;
    /// <summary>
    /// Shared by every instance: TerminateBehaviour stores the user-input movement here, and
    /// InitializeBehaviour seeds from it and then resets it to zero, so each stored value is picked
    /// up once.
    /// </summary>
    private static Vector3 _previousTransformVelocity = Vector3.zero;

    /// <summary>
    /// Smoothed target velocity in input space (x from the stick's x, z from its y), before
    /// _cameraYawRotator turns it into a world direction.
    /// </summary>
    protected Vector3 _currentLocalMovement;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_MovementOld>();

        _input = GetBehaviour<Actor_Input>();
        _targeting = GetBehaviour<Actor_Targeting>();
        _dodge = GetBehaviour<Actor_Dodge>();

        _conversation = GetBehaviour<Actor_Conversation>();
        _transformation = GetBehaviour<Actor_Transformation>();

        if (_movement != null)
        {
            // Lets the movement component overwrite the user yaw through ForceYawRotation;
            // TerminateBehaviour removes the listener again.
            _movement.alignInputYawEvent.AddListener(ForceYawRotation);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _currentLocalMovement = _previousTransformVelocity;

        // Depends on _movement from AssignActorReferences; if it is null, both sources are still
        // created but never registered with a group.
        _userInputMovement = new MovementSource(_previousTransformVelocity, null,
            MovementPriorityLevel.UserInput, MovementSource.MotionType.Override, "User Input");
        _previousTransformVelocity = Vector3.zero;
        if (_movement != null)
        {
            _movement.lateralMovementGroup.AddMovementSource(_userInputMovement);
        }

        _userInputRotation = new RotationSource(0f, RotationPriorityLevel.UserInput, "User Input", 10f);
        if (_movement != null)
        {
            _movement.yawRotationGroup.AddRotationSource(_userInputRotation);
        }

        if (_teleportEvent != null)
        {
            _teleportEvent.AddListener(ReceiveTeleport);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        LateralMovement();
        Jumping();
        YawRotation();

        Dodge();

        ForceTargetingDirection();
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_userInputMovement != null) _userInputMovement.Destroy();
        if (_userInputRotation != null) _userInputRotation.Destroy();

        if (_movement != null)
        {
            _movement.alignInputYawEvent.RemoveListener(ForceYawRotation);
        }

        if (_teleportEvent != null)
        {
            _teleportEvent.RemoveListener(ReceiveTeleport);
        }

        // Hands the last user-input velocity to the next controller that initializes.
        _previousTransformVelocity = _userInputMovement.movement;
    }

    private void ReceiveTeleport(GameEventInfo gameEventInfo)
    {
        // Expects a PositionData stored under "Position"; the cast throws if the object there has
        // another type, and only its angle is used.
        PositionData pos = (PositionData)gameEventInfo.GetObject("Position");

        _movement.AlignInputYaw(pos.angle);
    }

    /// <summary>
    /// Shared gate for lateral movement and yaw: false while a conversation has stopped gameplay or
    /// the transformation wheel is open; a missing component counts as no block.
    /// </summary>
    private bool CanAcceptMovement()
    {
        // Prevent movement if in a conversation
        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        // Prevent movement if transformation wheel is open
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        return true;
    }

    private void LateralMovement()
    {
        Vector3 movement = Vector3.zero;
        if (_input != null)
        {
            movement = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);
        }
        // The raw stick magnitude, taken before clamping, picks the speed tier and the smoothing
        // rate; values above 1 act as 1 inside Mathf.Lerp.
        float mag = movement.magnitude;
        if (mag > 1) movement = movement.normalized;

        if (_movement != null)
        {
            if (CanAcceptMovement())
            {
                // Tiers: up to 0.15 is a dead zone; below 0.5, or with walk held, gives 1.5 times
                // _walkSpeed; below 0.75 gives _runSpeed; otherwise _sprintSpeed. For example,
                // magnitude 0.6 without walk gives _runSpeed.
                if (mag <= 0.15f)
                {
                    movement = Vector3.zero;
                }
                else if (mag < 0.5f || _input.inputSystem_Character.walk.down)
                {
                    movement = movement.normalized * _walkSpeed * 1.5f;
                }
                else if (mag < 0.75f)
                {
                    movement = movement.normalized * _runSpeed;
                }
                else
                {
                    movement = movement.normalized * _sprintSpeed;
                }

                // Sliding cuts the target speed to a quarter before smoothing.
                if (_movement.sliding) movement /= 4f;


                // The rate blends from _deceleration with no input to _acceleration at full stick,
                // so magnitude 0.5 uses their midpoint. Vector3.Lerp clamps its factor at 1, so a
                // rate times deltaTime above 1 jumps straight to the target.
                float speed = Mathf.Lerp(_deceleration, _acceleration, mag);
                _currentLocalMovement = Vector3.Lerp(_currentLocalMovement, movement, Time.deltaTime * speed);


                float stunCoefficient = 1;

                if (_landStun)
                {
                    // Only with _landStun: the mapped time since landing is clamped to 0..1 and
                    // later scales grounded movement; without it the factor stays 1.
                    stunCoefficient = Mathf.Clamp01(ExtraMath.Map(_movement.timeSinceLand, 0.1f, 0.4f, 0f, 1f));
                }


                Vector3 worldDesiredMovementDirection = _currentLocalMovement;

                if (_cameraYawRotator != null) {
                    worldDesiredMovementDirection = _cameraYawRotator.TransformDirection(worldDesiredMovementDirection);
                }


                // On ground, only the y of the slope-projected vector is used, so movement follows
                // the ground normal while keeping the input's horizontal parts.
                Vector3 shiftYMovement = Vector3.ProjectOnPlane(worldDesiredMovementDirection, _movement.groundNormal);

                if (_movement.grounded) {
                    worldDesiredMovementDirection.y = shiftYMovement.y;
                }


                if (_movement.grounded)
                {
                    // The grounded factor is deltaTime times 116, about 1.9 at 60 frames per
                    // second, which Lerp clamps to 1, so ground movement reaches the target each
                    // frame. Airborne it uses 5, about 0.08 per frame, so air control changes
                    // slowly.
                    _userInputMovement.movement = Vector3.Lerp(_userInputMovement.movement, worldDesiredMovementDirection, Time.deltaTime * 116f)
                                                * stunCoefficient;
                }
                else
                {
                    _userInputMovement.movement = Vector3.Lerp(_userInputMovement.movement, worldDesiredMovementDirection, Time.deltaTime * 5f);
                }


                // The speed type comes from the smoothed world velocity, with each threshold one
                // unit below its speed. For example, with walk 2, run 5 and sprint 8, a speed of 3
                // is Walk and 7.5 is Sprint.
                float movementSpeed = _userInputMovement.movement.magnitude;

                if (movementSpeed < _walkSpeed - 1)
                {
                    _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Idle);
                }
                else if (movementSpeed < _runSpeed - 1)
                {
                    _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Walk);
                }
                else if (movementSpeed < _sprintSpeed - 1)
                {
                    _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Run);
                }
                else if (movementSpeed >= _sprintSpeed - 1)
                {
                    _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Sprint);
                }
            }
            else
            {
                // When blocked, movement drops to zero at once without smoothing, and
                // _currentLocalMovement is left as it was.
                _userInputMovement.movement = Vector3.zero;
                _movement.SetMovementSpeedType(Actor_MovementOld.MovementSpeedType.Idle);
            }
        }
    }

    private void Dodge() {
        if (_dodge != null) {
            Vector3 movement = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);

            if (movement.magnitude > 0.1f && _cameraYawRotator != null) {
                movement = _cameraYawRotator.TransformDirection(movement);
            }
            // Asks Actor_Dodge to dodge on the frame the dodge input is pressed.
            if (_input.inputSystem_Character.dodge.onDown) {
                _dodge.TryDodge();
            }
        }
    }

    private void ForceTargetingDirection() {
        if (_targeting != null) {
        }
    }

    private void Jumping()
    {
        // The jump is requested only on the press frame; TryJump decides whether it happens.
        if (_input != null && _input.inputSystem_Character.jump.onDown && _movement != null)
        {
            _movement.TryJump(_jumpPower);
        }
    }

    protected virtual void YawRotation()
    {
        if (_input != null && CanAcceptMovement())
        {
            Vector3 movement = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);

            // Below 0.15 the last yaw is kept, so releasing the stick leaves the player facing the
            // previous direction.
            if (movement.magnitude > 0.15f)
            {
                if (_cameraYawRotator != null) {
                    movement = _cameraYawRotator.TransformDirection(movement);
                }
                // Atan2(x, z) measures yaw from +z toward +x, so input (1, 0) gives 90 degrees.
                _userInputRotation.rotation = Mathf.Atan2(movement.x, movement.z) * Mathf.Rad2Deg;
            }
        }
    }

    /// <summary>
    /// Listener for the movement component's alignInputYawEvent; it sets the user yaw directly,
    /// with no smoothing.
    /// </summary>
    private void ForceYawRotation(float rotation)
    {
        _userInputRotation.rotation = rotation;
    }

    /// <summary>
    /// Supplies the camera yaw transform that turns input axes into world directions.
    /// </summary>
    public void AssignCameraYawRotator(Transform newCameraYawRotator) {
        _cameraYawRotator = newCameraYawRotator;
    }
}
