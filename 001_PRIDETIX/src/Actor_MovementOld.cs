/*
 * Combines grounding, gravity, hill sliding, jumping and yaw into one character controller move.
 * Movement comes from MovementSourceGroups: lateral and vertical sources are summed and applied in
 * FixedUpdateBehaviour, and yaw comes from a RotationSourceGroup. UpdateBehaviour runs gravity and
 * grounding first, then the ground normal, then sliding, because sliding reads both of the values
 * set before it. Other behaviours add their own sources to these groups and can set fall speed or
 * broadcast an input yaw through the public methods.
 */
using System;
using UnityEngine;
using PRIDETIX.Common.Utility;

using CharacterController = UnityEngine.CharacterController;
using Physics = UnityEngine.Physics;
using RaycastHit = UnityEngine.RaycastHit;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;
using LayerMask = UnityEngine.LayerMask;
using Mathf = UnityEngine.Mathf;
using Time = UnityEngine.Time;
using Quaternion = UnityEngine.Quaternion;


public class Actor_MovementOld : ActorBehaviour
{
    public enum MovementSpeedType
    {
        Idle,
        Walk,
        Run,
        Sprint
    }

    /// <summary>
    /// Listeners get jumpEvent from Jump and landEvent from CalculateGravity on hard landings.
    /// </summary>
    public SecureEvent jumpEvent { get; protected set; } = new SecureEvent();

    public SecureEvent landEvent { get; protected set; } = new SecureEvent();

    public MovementSourceGroup lateralMovementGroup { get; protected set; } = new MovementSourceGroup();

    public MovementSourceGroup verticalMovementGroup { get; protected set; } = new MovementSourceGroup();

    public RotationSourceGroup yawRotationGroup { get; protected set; } = new RotationSourceGroup();

    public FloatEvent alignInputYawEvent { get; protected set; } = new FloatEvent();

    [SerializeField]
    private CharacterController _characterController;

    [SerializeField]
    private float _gravity;

    [SerializeField]
    private int _maxJumps;

    [SerializeField]
    private float _slideAngle;

    public MovementSpeedType movementSpeedType { get; protected set; }

    public bool grounded { get; protected set; }

    public float timeSinceLand { get; protected set; }

    public float timeSinceJump { get; protected set; }

    public float timeSinceLeaveGround { get; protected set; }

    public float targetYawAngle { get; protected set; }

    public bool sliding { get; protected set; }

    /// <summary>
    /// This is the single vertical source that holds gravity and jump velocity; Jump and
    /// SetFallSpeed write its movement directly.
    /// </summary>
    protected MovementSource _gravityMovement;

    protected MovementSource _slideMovement;

    protected RotationSource _slideRotation;

    protected float _currentYawAngle;

    protected float _slideSpeed;

    protected float _timeSinceSlide;

    protected bool _doubleJumped;

    protected float _extraSlideTimer;

    public float slideRotationAngle
    {
        get
        {
            if (_slideRotation == null)
            {
                return 0f;
            }
            return _slideRotation.rotation;
        }
    }

    /// <summary>
    /// Filled by CheckGrounded; StartSliding and Jump use its normal rather than the averaged
    /// groundNormal.
    /// </summary>
    protected RaycastHit _groundedHit;

    public Vector3 groundNormal { get; protected set; }

    protected Actor_HealthAndDeath _healthAndDeath;

    protected Actor_Transformation _transformation;

    public float slideAngle
    {
        get
        {
            return _slideAngle;
        }
    }

    public CharacterController characterController
    {
        get
        {
            return _characterController;
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // The gravity source must exist before any update, because every gravity, jump and
        // fall-speed method dereferences it.
        _gravityMovement = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Gravity, MovementSource.MotionType.Override, "Gravity");
        verticalMovementGroup.AddMovementSource(_gravityMovement);
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _transformation = GetBehaviour<Actor_Transformation>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        // Set on every update and cleared by CalculateGravity only while grounded, so CanJump
        // refuses jumps while airborne.
        _doubleJumped = true;
        CalculateGravity();
        UpdateGroundNormal();
        UpdateSlide();
        UpdateDebug();
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();
        ApplyFinalMovement();
        ApplyYawRotation();
    }

    protected virtual bool CheckGrounded()
    {
        // Sweeps a sphere slightly narrower than the controller down 1.1 from one unit above the
        // origin, so it reports ground up to about 0.1 below the feet, on Ground or Actor layers.
        if (Physics.SphereCast(_characterController.transform.position + _characterController.transform.up, _characterController.radius * 0.95f, Vector3.down, out _groundedHit, 1.1f, (1 << UnityEngine.LayerMask.NameToLayer("Ground")) | (1 << UnityEngine.LayerMask.NameToLayer("Actor"))))
        {
            return true;
        }
        return false;
    }

    protected virtual void UpdateGroundNormal()
    {
        // If no ray hits, the normal stays straight up and counts as flat ground.
        groundNormal = Vector3.up;
        RaycastHit groundInfo;
        float absScaleComp = _characterController.radius * 0.5f;
        float height = 10f;
        int hitCount = 0;
        // Four downward rays start one unit up, offset half the radius along the world's forward,
        // back, right and left axes; the backward ray reaches 1.1 and the others 11.
        if (Physics.Raycast(actor.transform.position + Vector3.up + (Vector3.forward * absScaleComp), Vector3.down, out groundInfo, 1f + height, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Actor"))))
        {
            groundInfo.point.DebugPoint(Color.magenta, 0.2f, 0, true);
            if (hitCount == 0)
            {
                groundNormal = groundInfo.normal;
            }
            else
            {
                groundNormal += groundInfo.normal;
            }
            hitCount++;
        }
        if (Physics.Raycast(actor.transform.position + Vector3.up + (-Vector3.forward * absScaleComp), Vector3.down, out groundInfo, 1.1f, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Actor"))))
        {
            groundInfo.point.DebugPoint(Color.magenta, 0.2f, 0, true);
            if (hitCount == 0)
            {
                groundNormal = groundInfo.normal;
            }
            else
            {
                groundNormal += groundInfo.normal;
            }
            hitCount++;
        }
        if (Physics.Raycast(actor.transform.position + Vector3.up + (Vector3.right * absScaleComp), Vector3.down, out groundInfo, 1f + height, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Actor"))))
        {
            groundInfo.point.DebugPoint(Color.magenta, 0.2f, 0, true);
            if (hitCount == 0)
            {
                groundNormal = groundInfo.normal;
            }
            else
            {
                groundNormal += groundInfo.normal;
            }
            hitCount++;
        }
        if (Physics.Raycast(actor.transform.position + Vector3.up + (-Vector3.right * absScaleComp), Vector3.down, out groundInfo, 1f + height, (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Actor"))))
        {
            groundInfo.point.DebugPoint(Color.magenta, 0.2f, 0, true);
            if (hitCount == 0)
            {
                groundNormal = groundInfo.normal;
            }
            else
            {
                groundNormal += groundInfo.normal;
            }
            hitCount++;
        }
        // Averages the normals of the rays that hit. For hits (0,1,0) and (0.6,0.8,0), the sum
        // halves to (0.3,0.9,0), and the slope angle still comes from its direction.
        if (hitCount > 0)
        {
            groundNormal /= hitCount;
        }
    }

    protected void UpdateSlide()
    {
        // Slope stays true only when grounded on ground steeper than slideAngle; that state keeps
        // the slide accelerating.
        bool slope = true;

        if (grounded)
        {
            if (Mathf.Abs(Vector3.Angle(Vector3.up, groundNormal)) > slideAngle)
            {
                if (!sliding)
                {
                    StartSliding();
                }
            }
            else
            {
                slope = false;
            }
        }
        else
        {
            slope = false;
        }

        if (sliding)
        {
            Vector3 movementToCheck = lateralMovementGroup.GetFinalMovement();

            // Faces the slide along its current lateral motion. Mathf.Atan2(0,0) is 0, so zero
            // lateral motion gives yaw 0.
            float slideAngle = (Mathf.Atan2(movementToCheck.x, movementToCheck.z) * Mathf.Rad2Deg);
            _slideRotation.rotation = slideAngle;
            AlignInputYaw(slideAngle);

            if (slope)
            {
                // Speed rises toward 10 at 10 per second, about one second from a standstill.
                _slideSpeed = Mathf.MoveTowards(_slideSpeed, 10f, Time.deltaTime * 10f);
                // Projecting straight down onto the ground plane gives the downhill direction. For
                // normal (0.6,0.8,0) it is (0.48,-0.36,0), normalized to (0.8,-0.6,0), and
                // (8,-6,0) at full speed.
                _slideMovement.movement = Vector3.ProjectOnPlane(Vector3.down, groundNormal).normalized * _slideSpeed;
                _extraSlideTimer = 0f;
                _timeSinceSlide = 0f;

            }
            else
            {
                // Off the slope only the vertical part is refreshed, so the slide keeps its last
                // lateral push until it stops.
                _slideMovement.movement.y = (Vector3.ProjectOnPlane(Vector3.down, groundNormal).normalized * _slideSpeed).y;
                _extraSlideTimer = Mathf.MoveTowards(_extraSlideTimer, 100f, Time.deltaTime);
                _timeSinceSlide = Mathf.MoveTowards(_timeSinceSlide, 100f, Time.deltaTime);
                // Sliding ends after a quarter second without steep ground, and any return to a
                // slope resets both timers.
                if (_extraSlideTimer > 0.25f && _timeSinceSlide > 0.25f)
                {
                    StopSliding();
                }
            }
        }
    }

    protected void StartSliding()
    {
        sliding = true;
        // Speed starts at 0, so the first slide movement is zero and the initial slide yaw from
        // Atan2 is 0 until UpdateSlide refreshes it.
        _slideSpeed = 0f;
        if (_slideMovement != null)
        {
            _slideMovement.Destroy();
            _slideMovement = null;
        }
        _slideMovement = new MovementSource(Vector3.ProjectOnPlane(Vector3.down, _groundedHit.normal).normalized * _slideSpeed, null, MovementPriorityLevel.Sliding, MovementSource.MotionType.Additive, "Hill slide");
        lateralMovementGroup.AddMovementSource(_slideMovement);

        if (_slideRotation != null)
        {
            _slideRotation.Destroy();
            _slideRotation = null;
        }

        float slideAngle = ((Mathf.Atan2(_slideMovement.movement.x, _slideMovement.movement.z) * Mathf.Rad2Deg));
        // A smoothing of 4 turns the actor toward the slide more slowly than sources with higher
        // smoothing.
        _slideRotation = new RotationSource(slideAngle, RotationPriorityLevel.Sliding, "Sliding", 4f);
        yawRotationGroup.AddRotationSource(_slideRotation);
    }

    protected void StopSliding()
    {
        _slideSpeed = 0f;
        sliding = false;
        _timeSinceSlide = 0f;

        if (_slideMovement != null)
        {
            _slideMovement.Destroy();
            _slideMovement = null;
        }

        if (_slideRotation != null)
        {
            _slideRotation.Destroy();
            _slideRotation = null;
        }
    }
    protected void CalculateGravity()
    {
        if (CheckGrounded())
        {
            // On the transition to grounded, landEvent fires only if the fall was faster than 8
            // per second and lasted over half a second, so small steps and hops stay silent.
            if (!grounded)
            {
                grounded = true;
                if (_gravityMovement.movement.y < -8f && timeSinceLeaveGround > 0.5f)
                {
                    timeSinceLand = 0f;
                    landEvent.Invoke();
                }
            }

            // While grounded, falling velocity is pinned at -20 to keep the controller pressed to
            // the ground. The 0.1 s after a jump is exempt, and so is upward velocity, so jumps
            // are not cancelled.
            if (timeSinceJump > 0.1f && _gravityMovement.movement.y < 0)
            {
                _gravityMovement.movement.y = -20f;
            }

            timeSinceLeaveGround = 0f;
            _doubleJumped = false;
        }
        else
        {
            if (grounded)
            {
                if (timeSinceJump > 0.1f && _gravityMovement.movement.y < 0)
                {
                    // On walking off an edge, the grounded -20 is replaced by -1 so the fall
                    // starts gently.
                    _gravityMovement.movement.y = -1f;
                }
                grounded = false;
            }

            if (verticalMovementGroup.HasInfluence(_gravityMovement))
            {
                // Fall speed moves toward -80 at _gravity per second, but only while the group
                // reports gravity as having influence. For _gravity 30, falling from -1 passes -8
                // after about 0.23 s.
                _gravityMovement.movement.y = Mathf.MoveTowards(_gravityMovement.movement.y, -80f, Time.deltaTime * _gravity);
            }

            timeSinceLeaveGround = Mathf.MoveTowards(timeSinceLeaveGround, 100f, Time.deltaTime);
        }
        // Horizontal gravity-source velocity, such as from a slide jump, decays toward zero at 10
        // per second.
        _gravityMovement.movement.x = Mathf.MoveTowards(_gravityMovement.movement.x, 0f, Time.deltaTime * 10f);
        _gravityMovement.movement.z = Mathf.MoveTowards(_gravityMovement.movement.z, 0f, Time.deltaTime * 10f);

        // The timers stop at 100, so they stay bounded while still reading as a long time.
        timeSinceJump = Mathf.MoveTowards(timeSinceJump, 100f, Time.deltaTime);
        timeSinceLand = Mathf.MoveTowards(timeSinceLand, 100f, Time.deltaTime);
    }

    protected virtual bool CanJump()
    {
        if (_healthAndDeath != null && _healthAndDeath.dead)
        {
            return false;
        }
        if (_doubleJumped)
        {
            return false;
        }
        if (!verticalMovementGroup.HasInfluence(_gravityMovement))
        {
            return false;
        }
        if (PauseReceiver.paused)
        {
            return false;
        }
        if (Cutscenes.inCutscene)
        {
            return false;
        }
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }
        return true;
    }

    protected virtual bool CanMove()
    {
        if (Cutscenes.inCutscene)
        {
            return false;
        }
        return true;
    }

    public virtual void Jump(float jumpPower)
    {
        // While sliding, the jump goes along the slope's surface normal and so pushes away from
        // the hill; otherwise it is purely vertical.
        Vector3 jumpMovement = Vector3.zero;
        if (sliding)
        {
            jumpMovement = _groundedHit.normal * jumpPower;
        }
        else
        {
            jumpMovement.y = jumpPower;
        }
        if (!grounded)
        {
            _doubleJumped = true;
        }
        // Replaces the whole gravity velocity, so any fall speed is discarded. timeSinceLand set
        // to 100 reads as long since landing.
        _gravityMovement.movement = jumpMovement;
        timeSinceJump = 0f;
        timeSinceLeaveGround = 0f;
        timeSinceLand = 100f;
        jumpEvent.Invoke();
    }

    protected virtual void ApplyFinalMovement()
    {
        Vector3 finalMovement = new Vector3();
        finalMovement = lateralMovementGroup.GetFinalMovement();
        finalMovement += verticalMovementGroup.GetFinalMovement();

        if (CanMove())
        {
            // Group totals are per-second velocities, so multiplying by the fixed step gives this
            // step's displacement. In a cutscene the totals are computed but not applied.
            _characterController.Move(finalMovement * UnityEngine.Time.fixedDeltaTime);
        }
    }

    protected virtual void ApplyYawRotation()
    {
        float smoothing = yawRotationGroup.GetFinalSmoothing();
        targetYawAngle = yawRotationGroup.GetFinalRotation();
        // Zero or negative smoothing snaps to the target; otherwise each step closes smoothing
        // times the fixed step of the gap, about 0.3 for smoothing 15 at 0.02 s.
        if (smoothing <= 0)
        {
            _currentYawAngle = targetYawAngle;
        }
        else
        {
            _currentYawAngle = Mathf.LerpAngle(_currentYawAngle, targetYawAngle, smoothing * Time.fixedDeltaTime);
        }
        // Only yaw is applied; pitch and roll are always zero.
        _characterController.transform.rotation = Quaternion.Euler(0f, _currentYawAngle, 0f);
    }

    public virtual void TryJump(float jumpPower)
    {
        if (CanJump())
        {
            Jump(jumpPower);
        }
    }

    public void SetMovementSpeedType(MovementSpeedType newType)
    {
        movementSpeedType = newType;
    }

    public void SetFallSpeed(float newFallSpeed)
    {
        _gravityMovement.movement.y = newFallSpeed;
    }

    public void AlignInputYaw(float newAngle)
    {
        // Only broadcasts the angle; listeners decide how input yaw follows it.
        alignInputYawEvent.Invoke(newAngle);
    }

    /// <summary>
    /// When the actor's debug flag is set and an Actor_Debug exists, shows the grounded state and
    /// the tag of each lateral movement source.
    /// </summary>
    protected void UpdateDebug()
    {
        if (actor.debug)
        {
            if (actor.GetBehaviour<Actor_Debug>() != null)
            {
                if (grounded)
                {
                    actor.GetBehaviour<Actor_Debug>().DisplayText("\nGrounded: YES");
                }
                else
                {
                    actor.GetBehaviour<Actor_Debug>().DisplayText("\nGrounded: NO");
                }
                foreach(MovementSource movementSource in lateralMovementGroup.movementSources)
                {
                    actor.GetBehaviour<Actor_Debug>().DisplayText("Source: " + movementSource.tag);
                }
            }
        }
    }
}
