/*
 * Turns the player's move stick and jump button into an additive movement source and a yaw
 * rotation source, both registered with Actor_Movement. Each frame MovementControl picks an idle,
 * walk or run speed and writes a camera-relative velocity. JumpingControl asks Actor_Movement to
 * jump, and RotationControl sets the facing yaw from the stick. CanMove gates all three on the
 * selection wheel, conversation, overload and smashing states. A big landing starts a short speed
 * dip through _stopOnLandTimer, and a successful jump cancels it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Actor_PlayerMovementControl : ActorBehaviour
{
    //Fields
    [SerializeField] protected float _jumpPower;
    [SerializeField] protected float _walkSpeed;
    [SerializeField] protected float _runSpeed;
    [SerializeField] protected bool _stopOnLand;

    //Properties
    public float timeSinceMove { get; private set; }
    /// <summary>
    /// Added to Actor_Movement in InitializeBehaviour and destroyed in ClearSources. Its movement
    /// vector is rewritten every frame.
    /// </summary>
    protected MovementSource _userInputMovement = new MovementSource(Vector3.zero, null, MovementPriorityLevel.UserInput, MovementSource.MotionType.Additive, "User Input");
    protected RotationSource _userInputRotation = new RotationSource(0.0f, RotationPriorityLevel.UserInput, "User Input", 10.0f);
    protected Actor_Movement _movement;
    protected Actor_Input _input;
    protected Actor_Transformation _transformation;
    protected Actor_Camera _cameraOld;
    protected Actor_Camera2 _camera;
    protected Actor_Conversation _conversation;
    protected Actor_Water _water;
    /// <summary>
    /// The following references are optional. Each one is null-checked before use, except _water
    /// and _movement, which must be present.
    /// </summary>
    protected Actor_FlameBoost _flameBoost;
    protected Actor_Grapple _grapple;
    protected Actor_Overload _overload;
    protected Actor_Smashing _smashing;
    protected Transform _cameraYawRotator;
    protected float _movementSpeedModifier = 1.0f;
    protected float _jumpHeightModifier = 1.0f;
    /// <summary>
    /// Multiplies speed through Clamp01 when _stopOnLand is set. A landing drops it to -1, and it
    /// climbs at 9 per second. Speed stays at zero for about 0.11 s, then ramps back to full over
    /// the next 0.11 s. At 100 it stays above 1, so there is no slowdown.
    /// </summary>
    protected float _stopOnLandTimer;

    /////////////////////
    /// Initialization //
    /////////////////////

    //////////////////////////////////////////////////////////////////
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input          = GetBehaviour<Actor_Input>();
        _movement       = GetBehaviour<Actor_Movement>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _cameraOld      = GetBehaviour<Actor_Camera>();
        _camera         = GetBehaviour<Actor_Camera2>();
        _conversation   = GetBehaviour<Actor_Conversation>();
        _water          = GetBehaviour<Actor_Water>();
        _flameBoost     = GetBehaviour<Actor_FlameBoost>();
        _grapple        = GetBehaviour<Actor_Grapple>();
        _overload       = GetBehaviour<Actor_Overload>();
        _smashing       = GetBehaviour<Actor_Smashing>();

        if (_movement != null)
        {
            _movement.alignYawInputEvent.AddListener(InputYawAlignReceived);
            // Only the big-land event triggers the stop-on-land slowdown.
            _movement.customCharacterController.bigLandEvent.AddListener(LandReceived);
        }

        if (_cameraOld != null)
        {
            _cameraYawRotator = _cameraOld.yawRotator;
        }
        // Checked after the old camera, so Actor_Camera2's yaw rotator wins when both exist.
        if (_camera != null)
        {
            _cameraYawRotator = _camera.yawRotator;
        }
    }

    //////////////////////////////////////////////////////////////////
    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // Assumes Actor_Movement exists, because _movement is used here without a null check.
        _movement.movementGroup.AddMovementSource(_userInputMovement);
        _movement.yawRotationGroup.AddRotationSource(_userInputRotation);
        
        _stopOnLandTimer = 100.0f;
    }

    //////////////////////
    //// Per-Frame ///////
    //////////////////////

    //////////////////////////////////////////////////////////////////
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input != null)
        {
            MovementControl();
            JumpingControl();
            RotationControl();
        }
    }

    //////////////////////////////////////////////////////////////////
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        ClearSources();
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void MovementControl()
    {
        if (CanMove())
        {
            float movementSpeed = 0.0f;
            // Stick magnitude below 0.15 is idle and below 0.75 is walk; anything higher is run.
            // Only run speed is scaled by _movementSpeedModifier.
            if (_input.inputSystem_Character.moveAxis.axis.magnitude < 0.15f)
            {
                // While idle, timeSinceMove counts up to a cap of 1000 s. Walking, running or a
                // blocked state reset it to 0.
                timeSinceMove = Mathf.MoveTowards(timeSinceMove , 1000 , Time.deltaTime);
                movementSpeed = 0.0f;
                _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
            }
            else if (_input.inputSystem_Character.moveAxis.axis.magnitude < 0.75f)
            {
                timeSinceMove = 0.0f;
                movementSpeed = _walkSpeed;
                _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Walk);
            }
            else
            {
                timeSinceMove = 0.0f;
                movementSpeed = _runSpeed * _movementSpeedModifier;
                _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Run);
            }

            // Dereferences _water without a null check, so an Actor_Water behaviour must exist on
            // the actor.
            if (_water.initialized)
            {
                movementSpeed *= _water.waterThiccness;
            }

            if (_stopOnLand)
            {
                _stopOnLandTimer = Mathf.MoveTowards(_stopOnLandTimer , 10.0f , Time.deltaTime * 9.0f);
                movementSpeed *= Mathf.Clamp01(_stopOnLandTimer);
            }

            if (_flameBoost != null && _flameBoost.boostedFromGround)
            {
                // Adds a speed bonus after a ground flame boost: Map over 0..3 s onto 3..0,
                // clamped. That is +3 right after the boost, +1.5 at 1.5 s and nothing after 3 s.
                movementSpeed += Mathf.Clamp(PRIDETIX.Common.Utility.ExtraMath.Map(_flameBoost.timeSinceFlameBoost , 0.0f , 3.0f , 3.0f , 0.0f) , 0.0f , 3.0f);
            }

            if (_grapple != null && _grapple.currentState != Actor_Grapple.GrappleState.Chilling)
            {
                // Grappling only changes the reported speed type. The computed velocity is still
                // applied below.
                _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
            }

            Transform yawRotator = actor.transform;
            if (_cameraYawRotator != null)
            {
                yawRotator = _cameraYawRotator;
            }

            // The stick direction is normalized, so speed comes only from the tier. For example,
            // (0.3, 0.4) has magnitude 0.5, which is walk, and moves along (0.6, 0.8) at
            // _walkSpeed in the camera's yaw frame.
            _userInputMovement.movement = yawRotator.TransformDirection(new Vector3(_input.inputSystem_Character.moveAxis.axis.x , 0.0f , _input.inputSystem_Character.moveAxis.axis.y).normalized) * movementSpeed;
        }
        else
        {
            timeSinceMove = 0.0f;
            _userInputMovement.movement = Vector3.zero;
            _movement.SetMovementSpeedType(Actor_Movement.MovementSpeedType.Idle);
        }   
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void JumpingControl()
    {
        if (CanMove() && _input.inputSystem_Character.jump.onDown)
        {
            if (_movement.TryJump(_jumpPower * _jumpHeightModifier))
            {
                // A successful jump restores the timer to 100, which cancels any landing slowdown
                // still in progress.
                _stopOnLandTimer = 100.0f;
            }
        }
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void RotationControl()
    {
        if (CanMove())
        {
            Vector3 inputDirection = new Vector3(_input.inputSystem_Character.moveAxis.x , 0.0f , _input.inputSystem_Character.moveAxis.y);
            // Below 0.15 the last heading is kept, so releasing the stick doesn't snap the
            // character's facing.
            if (inputDirection.magnitude >= 0.15f)
            {
                if (_cameraYawRotator != null)
                {
                    inputDirection = _cameraYawRotator.TransformDirection(inputDirection);
                }

                // Atan2(x, z) gives a yaw in degrees where +Z is 0 and +X is 90. For example,
                // stick right in camera space gives 90.
                _userInputRotation.rotation = Mathf.Atan2(inputDirection.x , inputDirection.z) * Mathf.Rad2Deg;
            }
        }

        // Runs even when CanMove is false, offsetting the target yaw by the platform's y angular
        // velocity each frame.
        if (_movement.customCharacterController.currentMovingPlatform != null)
        {
            _userInputRotation.rotation -= _movement.customCharacterController.currentMovingPlatform.angularVelocity.y;
        }
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void InputYawAlignReceived(float yawRotation)
    {
        if (_userInputRotation != null)
        {
            _userInputRotation.rotation = yawRotation;
        }
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void LandReceived()
    {
        // Only acts when _stopOnLand is set. The timer then restarts at -1, which gives the brief
        // full stop described at _stopOnLandTimer.
        if (_stopOnLand)
        {
            _stopOnLandTimer = -1.0f;
        }
    }

    //////////////////////////////////////////////////////////////////
    protected virtual void ClearSources()
    {
        // Sources are nulled after Destroy, so calling this more than once is harmless.
        if (_userInputMovement != null)
        {
            _userInputMovement.Destroy();
            _userInputMovement = null;
        }
        if (_userInputRotation != null)
        {
            _userInputRotation.Destroy();
            _userInputRotation = null;
        }
    }

    //////////////////////////////////////////////////////////////////
    protected virtual bool CanMove()
    {
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        if (_overload != null && _overload.overloading)
        {
            return false;
        }

        if (_smashing != null && _smashing.smashing)
        {
            return false;
        }
        
        return true;
    }

    //////////////////////////////////////////////////////////////////
    public void OverrideYawRotator(Transform newRotator)
    {
        // A null rotator makes MovementControl fall back to the actor's transform and makes
        // RotationControl use the raw stick direction as world yaw.
        _cameraYawRotator = newRotator;
    }
}
