/*
 * Lets the actor glide forward on a crystal bridge. On an ability-1 press that CanBridge allows, a
 * coroutine moves bridgeState from None to Jumping and then to Bridging. It jumps and waits first
 * only if grounded. It then freezes gravity and overrides movement and yaw at cutscene priority.
 * While bridging, UpdateBehaviour steers toward the stick direction relative to the camera and
 * sinks at a curve-shaped fall speed. It drops a jittered section into a freshly instantiated
 * CrystalBridge every 0.05 seconds and slows in headwind. StopBridging ends it on release after
 * 0.4 seconds, on landing, on mission quit or fail, or on termination. Another bridge needs ground
 * contact first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_CrystalBridge : ActorBehaviour
{
    #region Script
    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_Camera2 _camera;
    private Actor_Wind _wind;
    private Actor_Transformation _transformation;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Dodge _dodge;
    private Actor_Teleport _teleport;
    private Actor_CrystalShield _crystalShield;
    private Actor_Interaction _interaction;
    private Actor_Attack _attack;
    #endregion

    #region Bespoke Events
    /// <summary>
    /// Invoked when the jump phase ends and Bridging begins, before the bridge object is
    /// instantiated.
    /// </summary>
    public SecureEvent startedBridgingEvent { get; private set; } = new SecureEvent();
    #endregion

    #region Serialized
    /// <summary>
    /// Sampled with _bridgeTimer in 0..1; its value lerps the fall speed between 0 and
    /// _maxFallSpeed.
    /// </summary>
    [SerializeField] private AnimationCurve _heightCurve;
    [SerializeField] private GameObject _debugBridgePrefab;

    [SerializeField] private float _bridgeSpeed;
    /// <summary>
    /// Seconds for _bridgeTimer to climb from 0 to 1; e.g. 2 advances it by deltaTime/2 per frame,
    /// so the curve end is reached after 2 seconds and then held.
    /// </summary>
    [SerializeField] private float _bridgeLength;
    [SerializeField] private float _rotateSpeed;
    /// <summary>
    /// Written directly into the vertical component of the movement, so its sign sets whether the
    /// actor sinks or rises at the end of the curve.
    /// </summary>
    [SerializeField] private float _maxFallSpeed;
    #endregion

    /// <summary>
    /// These three sources are created in BridgeRoutine and destroyed and nulled in StopBridging;
    /// they are only non-null while a jump or bridge is in progress.
    /// </summary>
    private MovementSource _movementSourceLateral;
    private GravityFreeze _gravityFreeze;
    private RotationSource _rotationSource;

    public BridgeState bridgeState { get; private set; }

    private float _bridgeTimer;

    public float fallSpeed { get; private set; }

    private Vector3 _bridgeDirection;

    private float _spawnTimer;

    /// <summary>
    /// Signed degrees still to turn toward the steering target; zeroed every frame while idle.
    /// </summary>
    public float turning { get; private set; }
    public float tilting { get; private set; }

    private CrystalBridge _mostRecentBridge;

    private float _timeBridging;
    private float _bridgeHeight = 6;
    /// <summary>
    /// Set when the actor is grounded while idle and cleared when bridging begins; CanBridge
    /// requires it, so each bridge needs a landing before the next.
    /// </summary>
    private bool _groundedReset;
    /// <summary>
    /// Multiplier on forward speed; reset to 1 each bridging frame and lowered only inside an
    /// active wind.
    /// </summary>
    private float _windSlowingRatio = 1;

    private CameraSource _cameraSource;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _camera = GetBehaviour<Actor_Camera2>();
        _wind = GetBehaviour<Actor_Wind>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _crystalShield = GetBehaviour<Actor_CrystalShield>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _attack = GetBehaviour<Actor_Attack>();

        // Both quitting and failing a mission end any bridge through the same handler.
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
    }

    private void MissionQuitReceived(MissionData missionData)
    {
        StopBridging();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (bridgeState == BridgeState.Bridging)
        {
            // Defaulting the target to the current yaw makes the heading hold when the stick is
            // near rest.
            float currentYawTarget = _rotationSource.rotation;
            if (_input != null && _camera != null)
            {
                if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.15f)
                {
                    // The stick is mapped through the camera's yaw pivot so pushing up means away
                    // from the camera.
                    Vector3 screenMoveVector = _camera.yawRotator.TransformDirection(new Vector3(_input.inputSystem_Character.moveAxis.axis.x, 0, _input.inputSystem_Character.moveAxis.axis.y).normalized);

                    // Atan2(x, z) gives yaw in degrees with 0 along +Z; e.g. a world direction (1,
                    // 0, 0) gives 90.
                    currentYawTarget = Mathf.Atan2(screenMoveVector.x, screenMoveVector.z) * Mathf.Rad2Deg;
                }
            }

            _rotationSource.rotation = Mathf.MoveTowardsAngle(_rotationSource.rotation, currentYawTarget, Time.deltaTime * _rotateSpeed);
            // E.g. target 90 and current 60: DeltaAngle(90, 60) is -30, so turning is 30; it is
            // positive when the target lies at a larger yaw.
            turning = -Mathf.DeltaAngle(currentYawTarget, _rotationSource.rotation);

            // The whole vector is rebuilt from facing each frame and its y replaced by the fall
            // speed; the wind ratio used here is the one computed on the previous frame.
            _movementSourceLateral.movement = ((Component)actor).transform.forward * _bridgeSpeed * _windSlowingRatio;
            // E.g. a curve value of 0.5 with _maxFallSpeed -4 gives a fall speed of -2.
            fallSpeed = Mathf.Lerp(0, _maxFallSpeed, _heightCurve.Evaluate(_bridgeTimer));
            _movementSourceLateral.movement.y = fallSpeed;

            _bridgeTimer = Mathf.MoveTowards(_bridgeTimer, 1, Time.deltaTime / _bridgeLength);

            // timing section spawning
            _spawnTimer += Time.deltaTime;
            // Subtracting the interval rather than zeroing keeps the remainder, so a 0.12 s frame
            // spawns one section and carries 0.07 s into the next frame.
            if (_spawnTimer > 0.05f)
            {
                Vector3 sectionPosition = ((Component)actor).transform.position;
                Quaternion sectionRotation = Quaternion.identity;

                // Sections sit one unit ahead of the actor, with jitter of up to 0.2 horizontally
                // and 0.1 vertically.
                sectionPosition += ((Component)actor).transform.forward;

                sectionPosition.x += Random.Range(-0.2f, 0.2f);
                sectionPosition.y += Random.Range(-0.1f, 0.1f);
                sectionPosition.z += Random.Range(-0.2f, 0.2f);

                // rotating the bridging direction to make the look of the bridge look different every time
                Vector3 bridgeForward = ((Component)actor).transform.forward;
                if (ExtraMath.RandomBool())
                {
                    // Half the sections are flipped to face backward. All are pitched by -2
                    // degrees per unit of fall speed, so a fall speed of -3 tilts them 6 degrees.
                    bridgeForward = ExtraMath.RotatePointAroundAxis(bridgeForward, 180, Vector3.up);
                }
                bridgeForward = ExtraMath.RotatePointAroundAxis(bridgeForward, fallSpeed * -2, ((Component)actor).transform.right);
                sectionRotation = Quaternion.LookRotation(bridgeForward, Vector3.up);

                // add new bridge section
                if (_mostRecentBridge != null)
                {
                    // Sections only go to the current bridge object; once StopBridging clears the
                    // reference, none are added.
                    _mostRecentBridge.AddSection(sectionPosition, sectionRotation);
                }
                _spawnTimer -= 0.05f;
            }

            _windSlowingRatio = 1;

            // in wind cone check
            if (_wind != null)
            {
                WindTrigger windTrigger = _wind.GetActiveWindTrigger();
                if (windTrigger != null && windTrigger.windState == WindTrigger.WindState.Wind)
                {
                    Vector2 _direction = windTrigger.transform.forward.XZ().normalized;

                    Vector2 _cameraDirection = _movementSourceLateral.movement.XZ().normalized;

                    // Determine the signed angle between the acting 
                    // target direction and the current direction.
                    float result = Vector2.SignedAngle(_direction, _cameraDirection);
                    // The angle between the wind direction and the travel direction maps to a
                    // ratio of 1 at 125 degrees and 0.25 at 160 degrees, clamped to 0.25..1;
                    // smaller angles leave speed untouched.
                    _windSlowingRatio = Mathf.Clamp(ExtraMath.Map(Mathf.Abs(result), 125, 160, 1, 0.25f), 0.25f, 1);

                    // The wind also drags the heading toward its own yaw, at up to 90 degrees per
                    // second scaled by the ratio, competing with the player's steering.
                    _rotationSource.rotation = Mathf.MoveTowardsAngle(_rotationSource.rotation, windTrigger.transform.eulerAngles.y, Time.deltaTime * 90 * _windSlowingRatio);
                }
            }

            // Counts seconds spent in Bridging, capped at 100, and is zeroed while idle.
            _timeBridging = Mathf.MoveTowards(_timeBridging, 100, Time.deltaTime);
            // button release check
            if (_input.inputSystem_Character.alienAbility1.up)
            {
                // A release in the first 0.4 seconds of bridging does not stop it here.
                if (_timeBridging > 0.4f)
                {
                    StopBridging();
                }
            }
            else
            if (_movement.customCharacterController.grounded)
            {
                StopBridging();
            }
        }
        else
        if (bridgeState == BridgeState.None)
        {
            turning = 0;
            tilting = 0;
            _timeBridging = 0;
            _bridgeDirection = ((Component)actor).transform.forward;
            // StartCoroutine runs BridgeRoutine up to its first yield at once, so the state is
            // already Jumping and no second press can start another routine.
            if (_input.inputSystem_Character.alienAbility1.onDown && CanBridge())
            {
                StartBridging();
            }

            if (_movement.IsGrounded())
            {
                _groundedReset = true;
            }
        }

        // Grounding in any state rewinds the fall curve, so each bridge starts level.
        if (_movement != null && _movement.IsGrounded())
        {
            _bridgeTimer = 0;
        }
    }

    /// <summary>
    /// Any behaviour that is present and busy vetoes a bridge; missing behaviours never block it.
    /// </summary>
    private bool CanBridge()
    {
        if (_groundedReset == false)
        {
            return false;
        }

        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        if (_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        if (_healthAndDeath != null && _healthAndDeath.dead)
        {
            return false;
        }

        if (_deathReset != null && _deathReset.downed)
        {
            return false;
        }

        if (_dodge != null && _dodge.dodging)
        {
            return false;
        }

        if (_teleport != null && _teleport.teleporting)
        {
            return false;
        }

        if (_crystalShield != null && _crystalShield.activatingShield)
        {
            return false;
        }

        if (_interaction != null && _interaction.interacting)
        {
            return false;
        }

        if (_attack != null && _attack.attacking)
        {
            return false;
        }

        return true;
    }

    private void StartBridging()
    {
        StartCoroutine(BridgeRoutine());
    }

    private IEnumerator BridgeRoutine()
    {
        // During the jump phase, a zero movement source and a rotation source at the current yaw
        // are added at cutscene priority.
        bridgeState = BridgeState.Jumping;

        _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Cutscene, MovementSource.MotionType.Override, "Crystal Bridge");
        _rotationSource = new RotationSource(((Component)actor).transform.eulerAngles.y, RotationPriorityLevel.Cutscene, "Crystal Bridge", 0.15f);

        if (_movement != null)
        {
            _movement.movementGroup.AddMovementSource(_movementSourceLateral);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }

        // Only a grounded start jumps and waits 0.4 seconds; an airborne start goes straight to
        // bridging.
        if (_movement.IsGrounded())
        {
            _movement.Jump(10);
            yield return new WaitForSeconds(0.4f);
        }

        
        startedBridgingEvent.Invoke();
        bridgeState = BridgeState.Bridging;
        _groundedReset = false;

        // Each bridge gets a new object at the actor's position; StopBridging only drops the
        // reference, so earlier bridge objects stay in the scene.
        _mostRecentBridge = Instantiate(_debugBridgePrefab, ((Component)actor).transform.position, Quaternion.identity).GetComponent<CrystalBridge>();

        _bridgeTimer = 0;
        _spawnTimer = 0;

        // ON BRIDGE STATE STARTING
        if (_movementSourceLateral != null)
        {
            _movementSourceLateral.Destroy();
            _movementSourceLateral = null;
        }

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }

        _movementSourceLateral = new MovementSource(((Component)actor).transform.forward * (_bridgeSpeed), null, MovementPriorityLevel.Cutscene, MovementSource.MotionType.Override, "Crystal Bridge");
        _rotationSource = new RotationSource(((Component)actor).transform.eulerAngles.y, RotationPriorityLevel.Cutscene, "Crystal Bridge", 0.15f);
        _gravityFreeze = new GravityFreeze("Crystal Bridge");

        if (_movement != null)
        {
            _movement.movementGroup.AddMovementSource(_movementSourceLateral);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
            _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        StopBridging();
    }

    private void StopBridging()
    {
        // Zeroing the fall speed keeps the actor from carrying the bridge's vertical velocity
        // after control returns.
        _movement.customCharacterController.SetFallSpeed(0);
        bridgeState = BridgeState.None;

        // ON BRIDGE STATE ENDING
        if (_movementSourceLateral != null)
        {
            _movementSourceLateral.Destroy();
            _movementSourceLateral = null;
        }

        if (_gravityFreeze != null)
        {
            _gravityFreeze.Destroy();
            _gravityFreeze = null;
        }

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }

        _mostRecentBridge = null;
    }

    /// <summary>
    /// None is idle, Jumping covers the launch wait, and Bridging is the steered glide.
    /// </summary>
    public enum BridgeState
    {
        None,
        Jumping,
        Bridging
    }
}
