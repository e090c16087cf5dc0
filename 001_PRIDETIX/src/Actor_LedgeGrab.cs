/*
 * Detects a ledge in front of an airborne actor and lifts the actor onto it. On each physics step
 * with no grab running, FixedUpdateBehaviour checks for steering input and that free running is
 * idle. CheckForGrab then casts three boxes against the Ground layer and checks the landing spot
 * for room, and on success BeginGrab starts GrabRoutine. The routine takes over movement and yaw
 * through ledge-grab priority sources on Actor_Movement, moves the transform along a curved path
 * to the land point, and then releases both sources. StopGrab cancels a running routine and
 * removes its sources at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CharacterController = UnityEngine.CharacterController;
using PRIDETIX.Common.Utility;

public class Actor_LedgeGrab : ActorBehaviour
{
    /// <summary>
    /// ledgeGrabEvent and hopUpEvent fire back to back when the routine starts, and landEvent fires
    /// once near the end of the hop.
    /// </summary>
    public SecureEvent ledgeGrabEvent = new SecureEvent();

    public SecureEvent hopUpEvent = new SecureEvent();

    public SecureEvent landEvent = new SecureEvent();

    /// <summary>
    /// The yaw rotator is snapped to this reference's rotation at the start of every check.
    /// </summary>
    [SerializeField]
    private Transform _yawRotator;

    [SerializeField]
    private Transform _yawRotatorReference;
    
    /// <summary>
    /// Each caster transform defines a box cast: its position is the start, its local scale is the
    /// full box size, and its rotation orients the box.
    /// </summary>
    [SerializeField]
    private Transform _forwardUpperBoxcaster;

    [SerializeField]
    private float _forwardUpperDistance;

    [SerializeField]
    private Transform _forwardLowerBoxcaster;

    [SerializeField]
    private float _forwardLowerDistance;

    [SerializeField]
    private Transform _downwardBoxcaster;

    [SerializeField]
    private float _downwardDistance;

    [SerializeField]
    private AnimationCurve _hopUpCurve;

    [SerializeField]
    private bool _debug;

    private Actor_Movement _movement;

    private Actor_Input _input;

    private Actor_FreeRunning _freeRunning;
    
    private Vector3 _grabPoint;

    /// <summary>
    /// Set just above the ledge top and one unit past the wall face, so the actor finishes standing
    /// on the ledge rather than at its edge.
    /// </summary>
    private Vector3 _landPoint;

    private Vector3 _grabNormal;

    private bool _forwardUpperHit;

    private bool _forwardLowerHit;

    private bool _downwardHit;

    private RaycastHit _forwardLowerHitInfo;

    private RaycastHit _downwardHitInfo;

    /// <summary>
    /// This routine reference doubles as the grab flag, so it must be nulled whenever the routine
    /// ends or is stopped.
    /// </summary>
    private IEnumerator _currentGrabRoutine;

    private MovementSource _movementSource;

    private RotationSource _rotationSource;

    public bool grabbing
    {
        get
        {
            return _currentGrabRoutine != null ? true : false;
        }
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _freeRunning = GetBehaviour<Actor_FreeRunning>();
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();
        // No new checks run while a hop is in progress, so a second grab cannot start until the
        // current routine clears its reference.
        if (!grabbing)
        {
            if (_movement != null)
            {
                // Requires more than 0.15 of stick deflection, so only active steering triggers a
                // grab.
                if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.15f && CanLedgeGrab())
                {                    
                    CheckForGrab();
                }
            }
        }
    }

    /// <summary>
    /// Free running has priority: while it has a current element, ledge grabbing is refused.
    /// </summary>
    private bool CanLedgeGrab()
    {
        if (_freeRunning != null && _freeRunning.currentElement != null)
        {
            return false;
        }

        return true;
    }

    private void CheckForGrab()
    {
        _yawRotator.rotation = _yawRotatorReference.rotation;
        _forwardUpperHit = false;
        _forwardLowerHit = false;
        _downwardHit = false;
        if (_forwardUpperBoxcaster != null && _forwardLowerBoxcaster != null && _downwardBoxcaster != null)
        {
            // All three casts and both capsule checks look only at the Ground layer.
            int mask = 1 << LayerMask.NameToLayer("Ground");
            if (Physics.BoxCast(_forwardLowerBoxcaster.position, _forwardLowerBoxcaster.localScale * 0.5f, _forwardLowerBoxcaster.forward, out _forwardLowerHitInfo, _forwardLowerBoxcaster.rotation, _forwardLowerDistance, mask))
            {
                _forwardLowerHit = true;
            }

            if (Physics.BoxCast(_forwardUpperBoxcaster.position, _forwardUpperBoxcaster.localScale * 0.5f, _forwardUpperBoxcaster.forward, _forwardUpperBoxcaster.rotation, _forwardUpperDistance, mask))
            {
                _forwardUpperHit = true;
            }

            if (Physics.BoxCast(_downwardBoxcaster.position, _downwardBoxcaster.localScale * 0.5f, -_downwardBoxcaster.up, out _downwardHitInfo, _downwardBoxcaster.rotation, _downwardDistance, mask))
            {
                _downwardHit = true;
            }
            // A ledge means the lower box hits a wall, the upper box finds open space above it,
            // the downward box finds a top flatter than 45 degrees, and the actor is in the air.
            if (_forwardLowerHit && _downwardHit && !_forwardUpperHit && Mathf.Abs(Vector3.Angle(_downwardHitInfo.normal, Vector3.up)) < 45f && !_movement.customCharacterController.grounded)
            {
                _landPoint = _forwardLowerHitInfo.point;
                // The hit normal points out of the wall, so subtracting it moves one unit inward
                // over the ledge top; the height is then set 5 cm under the top surface.
                _landPoint -= _forwardLowerHitInfo.normal;
                _landPoint.y = _downwardHitInfo.point.y - 0.05f;
                // Checks a thin capsule from 0.25 to 1.75 above the land point, meaning there must
                // be standing room on the ledge.
                if (!Physics.CheckCapsule(_landPoint + (Vector3.up * 0.25f), _landPoint + (Vector3.up * 1.75f), 0.1f, 1 << LayerMask.NameToLayer("Ground")))
                {
                    // Checks a horizontal capsule at 1 m height from the land point back toward
                    // the wall face, meaning the path over the lip must be clear.
                    if (!Physics.CheckCapsule(_landPoint + (Vector3.up * 1f), _landPoint + (Vector3.up * 1f) + _forwardLowerHitInfo.normal, 0.1f, 1 << LayerMask.NameToLayer("Ground")))
                    {
                        BeginGrab();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stopping the coroutine before nulling the reference matters, because grabbing reads that
    /// same reference.
    /// </summary>
    public void StopGrab()
    {
        if (grabbing)
        {
            StopCoroutine(_currentGrabRoutine);
            _currentGrabRoutine = null;
        }
        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }
        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }

    /// <summary>
    /// Recomputes the land point the same way CheckForGrab did and stores the wall normal for the
    /// facing angle.
    /// </summary>
    private void BeginGrab()
    {
        _grabPoint = _forwardLowerHitInfo.point;
        _grabPoint -= _forwardLowerBoxcaster.forward * 0.333f;
        _grabPoint.y = _downwardHitInfo.point.y;
        _grabPoint.y -= 1.85f;

        _landPoint = _forwardLowerHitInfo.point;
        _landPoint -= _forwardLowerHitInfo.normal;
        _landPoint.y = _downwardHitInfo.point.y - 0.05f;

        _grabNormal = _forwardLowerHitInfo.normal;

        // Clears any previous routine and its sources so that only one pair of ledge-grab sources
        // is ever registered.
        StopGrab();
        _currentGrabRoutine = GrabRoutine();
        StartCoroutine(_currentGrabRoutine);
    }

    private IEnumerator GrabRoutine()
    {
        Vector3 startPoint = actor.transform.position;
        // A zero Override source at ledge-grab priority replaces the actor's normal movement while
        // this routine writes the transform directly.
        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.LedgeGrab, MovementSource.MotionType.Override, "Ledge grab");
        _movement.movementGroup.AddMovementSource(_movementSource);
        // Turns the wall normal into a yaw that faces into the wall. For a normal of (0,0,-1),
        // Atan2 gives 180 and adding 180 gives 360, which faces +z.
        float grabAngle = ((Mathf.Atan2(_grabNormal.x, _grabNormal.z) * Mathf.Rad2Deg) + 180f);
        
        _rotationSource = new RotationSource(grabAngle, RotationPriorityLevel.LedgeGrab, "Ledge grab", 15f);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);

        float timer = 0f;

        // The hop starts from wherever the actor is when the routine begins.
        _grabPoint = startPoint;
        actor.transform.position = _grabPoint;
        ledgeGrabEvent.Invoke();
        hopUpEvent.Invoke();

        bool landTriggered = false;
        timer = 0f;
        while (timer < 1f)
        {
            // The timer gains three times the fixed step each step, so the hop lasts about a third
            // of a second. With a 0.02 s step it adds 0.06 and takes 17 steps to pass 1.
            timer += Time.fixedDeltaTime * 3f;
            Vector3 newPos = Vector3.Lerp(_grabPoint, _landPoint, timer);
            // Lerp clamps its t to 1, so the last step lands on the land point plus the curve's
            // value at the overshot time.
            newPos.y += _hopUpCurve.Evaluate(timer) * 1f;
            actor.transform.position = newPos;
            // landEvent fires once on the first step past 0.85, which is step 15 (0.90) with a
            // 0.02 s step.
            if (timer > 0.85f && !landTriggered)
            {
                landTriggered = true;
                landEvent.Invoke();
            }
            yield return new WaitForFixedUpdate();
        }

        // After the hop, input yaw is aligned to the wall-facing angle and fall speed is zeroed,
        // so the actor does not carry its earlier fall velocity onto the ledge.
        _movement.AlignInputYaw(grabAngle);
        _movement.customCharacterController.SetFallSpeed(0f);
        _movementSource.Destroy();
        _rotationSource.Destroy();
        _movementSource = null;
        _rotationSource = null;
        _currentGrabRoutine = null;
    }

    /// <summary>
    /// When debugging is on, draws each cast box and its reach, white if that box hit on the last
    /// check and grey otherwise; the unit cube under each transform's matrix shows the box cast
    /// size.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_debug)
        {
            if (_forwardUpperBoxcaster != null)
            {
                if (_forwardUpperHit)
                {
                    Gizmos.color = Color.white;
                }
                else
                {
                    Gizmos.color = Color.grey;
                }
                Gizmos.matrix = _forwardUpperBoxcaster.localToWorldMatrix;
                Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
                _forwardUpperBoxcaster.position.DebugArrow(_forwardUpperBoxcaster.forward * _forwardUpperDistance, 0f, true);
            }

            if (_forwardLowerBoxcaster != null)
            {
                if (_forwardLowerHit)
                {
                    Gizmos.color = Color.white;
                }
                else
                {
                    Gizmos.color = Color.grey;
                }
                Gizmos.matrix = _forwardLowerBoxcaster.localToWorldMatrix;
                Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
                _forwardLowerBoxcaster.position.DebugArrow(_forwardLowerBoxcaster.forward * _forwardLowerDistance, 0f, true);
            }

            if (_downwardBoxcaster != null)
            {
                if (_downwardHit)
                {
                    Gizmos.color = Color.white;
                }
                else
                {
                    Gizmos.color = Color.grey;
                }
                Gizmos.matrix = _downwardBoxcaster.localToWorldMatrix;
                Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
                _downwardBoxcaster.position.DebugArrow(-_downwardBoxcaster.up * _downwardDistance, 0f, true);
            }
        }
        
    }
}
