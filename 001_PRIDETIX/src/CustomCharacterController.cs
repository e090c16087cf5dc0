/*
 * Drives a capsule rigidbody from its own velocity. Each FixedUpdate probes for ground, snaps up
 * steps, fires buffered jumps, applies gravity, pushes off ledges and handles head bumps. It then
 * writes the result, plus any moving platform motion, to the rigidbody. Other code steers it only
 * through the setters, QueueJump and Jump: lateral velocity stays as set, while the vertical part
 * is integrated here. Ground probing is suspended for 0.25 s after each jump, so the capsule is
 * not grounded again as it leaves. Landing and head bump events fire from inside FixedUpdate.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.Events;

public class CustomCharacterController : MonoBehaviour
{
    public SecureEvent jumpEvent { get; protected set; } = new SecureEvent();
    public SecureEvent smallLandEvent { get; protected set; } = new SecureEvent();
    public SecureEvent bigLandEvent { get; protected set; } = new SecureEvent();
    public SecureEvent headBumpEvent { get; protected set; } = new SecureEvent();
    
    // References
// ReSharper disable InconsistentNaming
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private CapsuleCollider _capsuleCollider;
// ReSharper restore InconsistentNaming
    
    // Vertical Distance from feet at which we look for ground on steps and stairs
    [SerializeField] private float _groundedStepHeight;
    [SerializeField] private float _inAirStepHeight;
    
    // Configurable Values
    private float _slideAngle = 60f;

    private float _gravity;
    
    // State Values 
    private Vector3 _velocity;
    
    private bool _grounded;
    /// <summary>
    /// Grounded result of the previous step; used to detect landings and to let a buffered jump
    /// still fire one step after leaving the ground.
    /// </summary>
    private bool _previousGrounded;
    
    private bool _nextGrounded;

    private bool _onSlope;
    private bool _nextOnSlope;

    /// <summary>
    /// A queued jump waits up to 0.25 s for the character to be grounded before it is dropped.
    /// </summary>
    private bool _jumpQueued;
    private float _queuedJumpPower;
    private float _timeSinceJumpQueued;
    
    private bool _snapToGround;

    /// <summary>
    /// Nearest flat hit from the latest ground probe; FixedUpdate compares the feet height against
    /// its point.
    /// </summary>
    private RaycastHit _groundedHit;

    /// <summary>
    /// Reset by the slip check; step snapping stays off until this reaches 0.5 s.
    /// </summary>
    private float _timeSinceSlip;

    /// <summary>
    /// Set on the first overhead hit and cleared only once grounded, so there is at most one bump
    /// per airborne stretch.
    /// </summary>
    private bool _headBumped;
    
    // Public Accessors
    public Vector3 groundNormal { get; private set; }
    
    public Collider groundedObject { get; private set; }
    
    public float timeSinceGrounded { get; private set; }
    
    public float timeSinceJump { get; private set; }
    
    public float fallSpeed => _velocity.y;
    
    public bool grounded => _grounded;
    
    public bool onSlope => _onSlope;
    
    public MovingPlatform currentMovingPlatform { get; private set; }
    
    public Vector3 movingPlatformVelocity { get; private set; }
    
    // Methods
    public void SetLateralVelocity(float x, float z)
    {
        _velocity.x = x;
        _velocity.z = z;
    }

    public void SetFallSpeed(float fallSpeed)
    {
        _velocity.y = fallSpeed;
    }

    public void SetGravity(float gravity)
    {
        _gravity = gravity;
    }

    public void QueueJump(float power)
    {
        _queuedJumpPower = power;
        _jumpQueued = true;
        _timeSinceJumpQueued = 0f;
    }

    /// <summary>
    /// Clearing both grounded flags keeps the buffered-jump check and the grounded clamp from
    /// acting next step; timeSinceJump = 0 also suspends ground probes for 0.25 s.
    /// </summary>
    public void Jump(float power)
    {
        _velocity.y = power;
        _grounded = false;
        _previousGrounded = false;
        timeSinceJump = 0f;
        _jumpQueued = false;
        
        jumpEvent.Invoke();
    }

    public void EnableColliders()
    {
        _rigidbody.isKinematic = false;
        _capsuleCollider.enabled = true;
    }
    
    public void DisableColliders()
    {
        _rigidbody.isKinematic = true;
        _capsuleCollider.enabled = false;
    }
    
    public void EnableSnapToGround()
    {
        _snapToGround = true;
    }

    public void DisableSnapToGround()
    {
        _snapToGround = false;
    }
    
    // Methods
    private void Start()
    {
        EnableColliders();
        EnableSnapToGround();
    }
    
    private void FixedUpdate()
    {
        // Grounding
        currentMovingPlatform = null;
        _grounded = false;
        _onSlope = false;
        _nextGrounded = false;
        
        // Predicted position after this step at the current velocity; the step probe looks from
        // there.
        Vector3 nextPosition = _rigidbody.position + _velocity * Time.fixedDeltaTime;

        if(timeSinceJump > 0.25f)
        {
            CheckGrounded(_rigidbody.position, ref _grounded, ref _onSlope);

            if (_gravity <= -0.01f && _snapToGround)
            {
                CheckSnapToGroundAndStep(nextPosition);
            }
            
            // A landing is the step on which grounded turns true. _velocity.y still holds the last
            // step's speed, so falling faster than 6 units/s counts as a big landing.
            if(!_previousGrounded && grounded)
            {
                if(_velocity.y < -6f)
                {
                    bigLandEvent.Invoke();
                }
                else
                {
                    smallLandEvent.Invoke();
                }
            }
        }

        // Checking the previous state as well gives one step of grace after walking off an edge.
        if (grounded || _previousGrounded)
        {
            if (_jumpQueued && _timeSinceJumpQueued < 0.25f)
            {
                Jump(_queuedJumpPower);
            }
        }

        if (_timeSinceJumpQueued > 0.25f)
        {
            _jumpQueued = false;
        }

        // Vertical Velocity
        if (grounded && !onSlope && timeSinceJump > 0.25f && _gravity <= -0.01f)
        {
            // Fall speed is pinned to -3, then set to 0 if the feet are within 0.02 above the
            // ground point. Otherwise gravity is added, e.g. -3 + 0.02 × -30 = -3.6 with a 0.02 s
            // step and gravity -30.
            _velocity.y = -3f;

            if (_rigidbody.position.y <= _groundedHit.point.y + 0.02f)
            {
                _velocity.y = 0f;
            }
            else
            {
                _velocity.y += Time.fixedDeltaTime * _gravity;
            }
            
            timeSinceGrounded = 0f;
        }
        else
        {
            _velocity.y += Time.fixedDeltaTime * _gravity;
        }

        if (grounded)
        {
            _headBumped = false;
        }
        else
        {
            PerformSlipCheck(_rigidbody.position);
        }
        
        CheckHeadBump();

        // Timers
        _timeSinceJumpQueued = Mathf.MoveTowards(_timeSinceJumpQueued, 10f, Time.fixedDeltaTime);
        timeSinceJump = Mathf.MoveTowards(timeSinceJump, 10f, Time.fixedDeltaTime);
        timeSinceGrounded = Mathf.MoveTowards(timeSinceGrounded, 10f, Time.fixedDeltaTime);
        _timeSinceSlip = Mathf.MoveTowards(_timeSinceSlip, 10f, Time.fixedDeltaTime);
        
        _previousGrounded = grounded;
        
        ApplyFinalVelocity();
    }

    private void CheckGrounded(Vector3 position, ref bool groundedRef, ref bool onSlopeRef)
    {
        // The rigidbody position is treated as the feet: the cast starts 0.85 of the height above
        // them and sweeps to 0.1 below them, with a sphere of 0.75 radius.
        position.y += _capsuleCollider.height * 0.85f;

        currentMovingPlatform = null;

        List<RaycastHit> hits = new List<RaycastHit>(Physics.SphereCastAll(position, _capsuleCollider.radius * 0.75f, Vector3.down, _capsuleCollider.height * 0.85f + 0.1f, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Actor"), QueryTriggerInteraction.Ignore));
        
        // Nearest first, so the first flat hit found is the highest flat surface under the
        // capsule.
        hits.Sort((x, y) => x.distance.CompareTo(y.distance));

        bool slopeFound = false;

        groundedRef = false;

        foreach (var hit in hits)
        {
            if(hit.collider.GetComponent<CustomCharacterController>() == this)
            {
                continue;
            }

            // For stairs 
            if(Mathf.Abs(hit.point.y - _rigidbody.position.y) < 1.5f)
            {
                groundedObject = hit.collider;
                groundedRef = true;
            }
            
            // onSlope ends true only if no hit is flat: the first flat hit resets it, and steep
            // hits after that are ignored.
            if(Vector3.Angle(hit.normal, Vector3.up) > _slideAngle)
            {
                // Steep Slope
                if(!slopeFound)
                {
                    onSlopeRef = true;
                }
            }
            else
            {
                if (!slopeFound)
                {
                    // Flat Surface
                    groundNormal = hit.normal;
                    slopeFound = true;
                    onSlopeRef = false;
                    _groundedHit = hit;
                }
            }

            // If several hits carry a MovingPlatform, the farthest one wins.
            if (hit.transform.GetComponent<MovingPlatform>() != null)
            {
                currentMovingPlatform = hit.transform.GetComponent<MovingPlatform>();
            }
        }
    }

    private void CheckHeadBump()
    {
        if (_headBumped || grounded)
        {
            return;
        }
        
        Vector3 position = _rigidbody.position;
        position.y += _capsuleCollider.radius;
        // Sweeps upward from one radius above the feet over height minus radius, against Ground
        // only, so actors overhead never bump.
        List<RaycastHit> hits = new List<RaycastHit>(Physics.SphereCastAll(position, _capsuleCollider.radius * 0.75f, Vector3.up, _capsuleCollider.height - _capsuleCollider.radius, 1 << LayerMask.NameToLayer("Ground"), QueryTriggerInteraction.Ignore));
        
        hits.Sort((x, y) => x.distance.CompareTo(y.distance));
        
        // Any hit counts: vertical speed drops to -3, and the event fires once per hit.
        foreach (var hit in hits)
        {
            _headBumped = true;
            _velocity.y = -3f;
            headBumpEvent.Invoke();
        }
    }
    
    private void CheckSnapToGroundAndStep(Vector3 position)
    {
        // Suppressed right after a slip push, so the capsule is not snapped back onto the edge it
        // was just pushed off.
        if (_timeSinceSlip < 0.5f)
        {
            return;
        }
        
        position.y += _capsuleCollider.height * 0.85f;

        Vector3 velocity = new Vector3(_velocity.x, 0f, _velocity.z);
        if(velocity.magnitude > 0f)
        {
            velocity = velocity.normalized;
        }
        else
        {
            velocity = Vector3.zero;
        }

        // The probe is moved 0.2 ahead in the horizontal direction of travel; when not moving
        // laterally it probes straight down from the predicted position.
        position += velocity * 0.2f;

        List<RaycastHit> hits = new List<RaycastHit>(Physics.SphereCastAll(position, _capsuleCollider.radius, Vector3.down, _capsuleCollider.height * 0.85f + 0.1f, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Actor"), QueryTriggerInteraction.Ignore));
        
        hits.Sort((x, y) => x.distance.CompareTo(y.distance));

        foreach (var hit in hits)
        {
            if(hit.collider.GetComponent<CustomCharacterController>() == this)
            {
                continue;
            }

            float allowedStepHeight = _inAirStepHeight;
            if(grounded)
            {
                allowedStepHeight = _groundedStepHeight;
            }

            // The vertical gap between hit and feet may be above or below the feet, so this both
            // steps up and snaps down.
            if (Mathf.Abs(hit.point.y - _rigidbody.position.y) < allowedStepHeight)
            {
                RaycastHit otherHit;
                // Ensures that the floor we are snapping to is also flat
                if (Physics.Raycast(hit.point + Vector3.up * 0.1f, Vector3.down, out otherHit, 0.2f, 1 << LayerMask.NameToLayer("Ground"), QueryTriggerInteraction.Ignore) && Vector3.Angle(otherHit.normal, Vector3.up) < _slideAngle)
                {
                    Vector3 newPosition = _rigidbody.position;
                    newPosition.y = otherHit.point.y;
                    // Only the height changes, and it is written to the transform; the loop stops
                    // at the first surface that passes the flatness check.
                    transform.position = newPosition;
                    break;
                }
            }
        }
    }

    private void PerformSlipCheck(Vector3 position)
    {
        // Runs only while falling and not grounded, since the caller skips grounded steps.
        if (fallSpeed < 0f)
        {
            position.y += _capsuleCollider.height * 0.5f;
            List<RaycastHit> hits = new List<RaycastHit>(Physics.SphereCastAll(position, _capsuleCollider.radius + 0.05f, Vector3.down, _capsuleCollider.height * 0.5f + 0.05f, 1 << LayerMask.NameToLayer("Ground"), QueryTriggerInteraction.Ignore));
        
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));

            foreach (var hit in hits)
            {
                if(hit.collider.GetComponent<CustomCharacterController>() == this)
                {
                    continue;
                }
                
                Vector3 hitPoint = hit.point;
                Vector3 rigidbodyPosition = _rigidbody.position;

                hitPoint.y = 0f;
                rigidbodyPosition.y = 0f;

                float distanceFromCapsuleCenter = Vector3.Distance(hitPoint, rigidbodyPosition);

                // A hit horizontally between 0.9 radius and radius + 0.05 from the centre (0.45 to
                // 0.55 for radius 0.5) means the rim rests on an edge. The capsule is then nudged
                // 0.1 horizontally away from it.
                if (distanceFromCapsuleCenter <= _capsuleCollider.radius + 0.05f && distanceFromCapsuleCenter > _capsuleCollider.radius * 0.9f)
                {
                    Vector3 dif = hit.point - _rigidbody.position;
                    dif.y = 0f;
                    dif = dif.normalized;
                    _rigidbody.MovePosition(_rigidbody.position - dif * 0.1f);
                    _timeSinceSlip = 0f;
                }
            }
        }
    }

    private Vector3 CustomTransformPoint(Vector3 objPos, Quaternion objRot, Vector3 objScale, Vector3 pointToTransform)
    {
        return (objRot * Vector3.Scale(pointToTransform, objScale)) + objPos;
    }

    private void ApplyFinalVelocity()
    {
        movingPlatformVelocity = Vector3.zero;
        
        if (currentMovingPlatform != null)
        {
            // Rotating the offset from the platform centre by minus angularVelocity.y degrees,
            // then dividing the change by the step, gives the velocity needed to ride the
            // rotation.
            Quaternion rot = Quaternion.Euler(new Vector3(0f, -currentMovingPlatform.angularVelocity.y, 0f));
            var upDir = _rigidbody.position - currentMovingPlatform.transform.position;
            upDir = rot * upDir;
            upDir = currentMovingPlatform.transform.position + upDir;
            
            movingPlatformVelocity = (upDir - _rigidbody.position) / Time.fixedDeltaTime;
            // Dividing by fixedDeltaTime treats the platform's velocity value as a displacement
            // per physics step.
            movingPlatformVelocity += currentMovingPlatform.velocity/Time.fixedDeltaTime;
        }
        
        // Platform motion goes only to the rigidbody and is never stored in _velocity, so it does
        // not accumulate across steps.
        _rigidbody.velocity = _velocity + movingPlatformVelocity;
    }
}
