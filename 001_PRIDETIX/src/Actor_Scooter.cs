/*
 * Toggles a scooter mode with the ability-1 press. While it is enabled, each update overrides
 * movement and yaw at scooter priority and steers toward the stick direction relative to the
 * camera. It eases speed toward a target set by stick strength, ground slope, airborne state and
 * turn sharpness, and feeds roll and pitch to the fighter animation. The mesh scales in or out,
 * speed is published as scooterSpeed, and the mode turns itself off when CanEnableScooter fails or
 * a cutscene or mission dialogue starts. AssignActorReferences must run before
 * InitializeBehaviour, whose DisableScooter call uses the animation reference.
 */
using UnityEngine;
using FMODUnity;
using PRIDETIX.Common.Utility;

public class Actor_Scooter : ActorBehaviour
{
    #region Script References
    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_Animation_Fighter _animation;
    private Actor_Water _water;
    private Actor_Camera _cameraOld;
    private Actor_Camera2 _camera;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Teleport _teleport;
    private Actor_Dodge _dodge;
    private Actor_Transformation _transformation;
    private Actor_Interaction _interaction;
    #endregion

    #region Bespoke Events
    /// <summary>
    /// Fired only on the change from disabled to enabled, not on every EnableScooter call.
    /// </summary>
    public SecureEvent enableScooterEvent { get; private set  ; } = new SecureEvent();
    public SecureEvent speedBoostEvent { get; private set; } = new SecureEvent();
    #endregion

    /// <summary>
    /// Top ground speed before slope adjustments.
    /// </summary>
    [SerializeField] private float _scooterSpeed;
    [SerializeField] private GameObject _scooterMesh;

    public bool scooterEnabled { get; private set; }
    /// <summary>
    /// Copy of _currentSpeed made at the end of each update, used by sound volume.
    /// </summary>
    public float scooterSpeed { get; private set; }
    /// <summary>
    /// Recomputed every frame; true only while grounded with stick input above 0.15.
    /// </summary>
    public bool scooting { get; private set; }

    private float _currentSpeed;

    public void TryEnableScooter()
    {
        if (CanEnableScooter())
        {
            EnableScooter();
        }
    }

    private MovementSource _movementSource;
    private RotationSource _rotationSource;

    private float _currentTilt;
    private float _extraGroundSpeed;
    /// <summary>
    /// Extra speed earned going downhill; it keeps the largest recent value and decays at 5 units
    /// per second.
    /// </summary>
    private float _downhillBoost;

    /// <summary>
    /// This path is ungated; TryEnableScooter applies the checks.
    /// </summary>
    public void EnableScooter()
    {
        if (!scooterEnabled)
        {
            enableScooterEvent.Invoke();
            scooterEnabled = true;
        }

        if (_movement != null)
        {
            _downhillBoost = 0;
            // Starting from the actor's current movement keeps momentum, e.g. running at 6 starts
            // the scooter at 6.
            _currentSpeed = _movement.movementGroup.GetFinalMovement().magnitude;
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Scooter, MovementSource.MotionType.Override, "Scooter");
            // The rotation source starts at the current final yaw, so enabling does not snap the
            // heading.
            _rotationSource = new RotationSource(_movement.yawRotationGroup.GetFinalRotation(), RotationPriorityLevel.Scooter, "Scooter", 10);
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }
    }

    /// <summary>
    /// Also checked every frame while enabled, so any of these conditions becoming true turns the
    /// scooter off; missing behaviours never block.
    /// </summary>
    public bool CanEnableScooter()
    {
        if (Cutscenes.inCutscene)
        {
            return false;
        }

        if (DecibelPuzzle.inPuzzle)
        {
            return false;
        }

        if (_water != null && _water.inWater)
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

        if (_teleport != null && _teleport.teleporting)
        {
            return false;
        }

        if (_dodge != null && _dodge.dodging)
        {
            return false;
        }

        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        if (_interaction != null && _interaction.interacting)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Null checks make repeat calls harmless; roll and pitch are reset so the character stands
    /// upright.
    /// </summary>
    public void DisableScooter()
    {
        scooterEnabled = false;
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

        _animation.SetRoll(0, true);
        _animation.SetPitch(0, true);

        _currentSpeed = 0;
        _currentTilt = 0;
    }

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _animation = GetBehaviour<Actor_Animation_Fighter>();
        _movement = GetBehaviour<Actor_Movement>();
        _water = GetBehaviour<Actor_Water>();
        _cameraOld = GetBehaviour<Actor_Camera>();
        _camera = GetBehaviour<Actor_Camera2>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _interaction = GetBehaviour<Actor_Interaction>();

        if (_conversation != null)
        {
            _conversation.startConversationEvent.AddListener(StartConversationReceived);
        }

        if (_cameraOld != null)
        {
            _yawRotator = _cameraOld.yawRotator;
        }

        // Assigned after the older camera, so Actor_Camera2's pivot wins when both exist.
        if (_camera != null)
        {
            _yawRotator = _camera.yawRotator;
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // The mesh starts hidden and UpdateBehaviour scales it toward the target size.
        _scooterMesh.transform.localScale = Vector3.zero;

        DisableScooter();
    }

    private Transform _yawRotator;

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        scooting = false;

        if (_input != null)
        {
            // A press toggles the mode; after enabling, the same frame continues into the driving
            // code below.
            if (_input.inputSystem_Character.alienAbility1.onDown)
            {
                if (scooterEnabled)
                {
                    DisableScooter();
                }
                else
                {
                    TryEnableScooter();
                }
                
            }

            if (scooterEnabled)
            {
                float targetPlayerTilt = 0;
                float yawSpeed = 180;
                float yawTarget = _rotationSource.rotation;
                float inputMagnitude = _input.inputSystem_Character.moveAxis.axis.magnitude;
                float pitch = 0;
                float targetSpeed = 0;
                float acceleration = 1;
                float baseSpeed = _scooterSpeed;

                if (_movement.customCharacterController.grounded)
                {
                    // Pitch is the slope of the ground-projected forward relative to horizontal,
                    // positive downhill; e.g. facing down a 20 degree slope gives 110 - 90 = 20.
                    pitch = Vector3.Angle(Vector3.up, Vector3.ProjectOnPlane(((Component)actor).transform.forward, _movement.customCharacterController.groundNormal).normalized) - 90f;
                }

                if (pitch > 3f)
                {
                    // Steeper descents raise the boost, with 45 degrees or more giving the full
                    // 15; the boost only ever rises here.
                    float boost = Mathf.Clamp(ExtraMath.Map(pitch, 0, 45, 0, 15), 0, 15);
                    
                    if (boost > _downhillBoost)
                    {
                        _downhillBoost = boost;
                    }

                }
                else
                {
                    if (pitch < -3f)
                    {
                        // Uphill past -3 degrees lowers base speed, capped at 5: at -45 the map
                        // gives 10, which clamps to 5. Between -3 and 3 degrees there is no
                        // adjustment.
                        baseSpeed -= Mathf.Clamp(ExtraMath.Map(pitch, -45, 0, 10, 0), 0, 5);
                    }

                }

                // Applied after the raise, so on level ground a boost of 15 fades out over 3
                // seconds.
                _downhillBoost = Mathf.MoveTowards(_downhillBoost, 0, Time.deltaTime * 5);

                baseSpeed += _downhillBoost;

                if (baseSpeed < 0)
                {
                    baseSpeed = 0;
                }

                if (!_movement.customCharacterController.grounded)
                {
                    // Airborne, the same speed tiers apply with acceleration 10, turning slowed to
                    // 90 degrees per second and a tilt easing rate of 5.
                    if (inputMagnitude > 0.15f && inputMagnitude < 0.75f)
                    {
                        targetSpeed = baseSpeed * 0.333f;
                        acceleration = 10;
                    }
                    else
                    if (inputMagnitude >= 0.75f)
                    {
                        targetSpeed = baseSpeed;
                        acceleration = 10;
                    }
                    else
                    {
                        targetSpeed = 0;
                        acceleration = 10;
                    }
                    yawSpeed = 90;
                    targetPlayerTilt = 5;
                }
                else if (inputMagnitude > 0.15f && inputMagnitude < 0.75f)
                {
                    // Medium stick input (0.15 to 0.75) aims for a third of base speed; e.g. base
                    // 12 gives about 4.
                    targetSpeed = baseSpeed * 0.333f;
                    acceleration = 20;
                    targetPlayerTilt = 10;
                    scooting = true;
                }
                else
                if (inputMagnitude >= 0.75f)
                {
                    targetSpeed = baseSpeed;
                    acceleration = 20;
                    targetPlayerTilt = 15;
                    scooting = true;
                }
                else
                {
                    // With no input on the ground the scooter brakes at 25 per second and yawSpeed
                    // 0 stops turning in place.
                    targetSpeed = 0;
                    acceleration = 25;
                    yawSpeed = 0;
                    targetPlayerTilt = 5;
                }

                // This threshold is lower than the 0.15 speed threshold, so a light touch can aim
                // the heading without driving.
                if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.1f)
                {
                    Vector3 screenMoveVector = _yawRotator.TransformDirection(new Vector3(_input.inputSystem_Character.moveAxis.axis.x, 0, _input.inputSystem_Character.moveAxis.axis.y).normalized);

                    yawTarget = Mathf.Atan2(screenMoveVector.x, screenMoveVector.z) * Mathf.Rad2Deg;
                }

                // Uses the speed from the previous frame, since _currentSpeed is only updated
                // below.
                _movementSource.movement = ((Component)actor).transform.forward * _currentSpeed;
                _rotationSource.rotation = Mathf.MoveTowardsAngle(_rotationSource.rotation, yawTarget, Time.deltaTime * yawSpeed);

                float rotationDif = Mathf.DeltaAngle(_rotationSource.rotation, yawTarget);

                // Roll leans into the remaining turn in proportion to speed; e.g. 30 degrees left
                // at speed 10 gives about -10, limited to ±35.
                float targetTilt = -rotationDif * _currentSpeed * 0.0333f;
                targetTilt = Mathf.Clamp(targetTilt, -35, 35);

                // Sharp turns cut target speed: 0 degrees keeps it whole and 100 or more halves
                // it.
                targetSpeed *= Mathf.Clamp(ExtraMath.Map(Mathf.Abs(rotationDif), 0, 100, 1f, 0.5f), 0.5f, 1f);

                _currentSpeed = Mathf.MoveTowards(_currentSpeed, targetSpeed, Time.deltaTime * acceleration);

                if (!_movement.customCharacterController.grounded)
                {
                    targetTilt = 0;
                }
                if (inputMagnitude <= 0.15f)
                {
                    targetTilt = 0;
                }

                // targetPlayerTilt is the easing rate for the roll, not an angle.
                _currentTilt = Mathf.Lerp(_currentTilt, targetTilt, Time.deltaTime * targetPlayerTilt);

                _animation.SetRoll(_currentTilt, true);
                _animation.SetPitch(pitch, true);
            }
        }

        if (scooterEnabled)
        {
            // The mesh eases toward full or zero size at rate 16, so toggling grows or shrinks it
            // over a few frames.
            _scooterMesh.transform.localScale = Vector3.Lerp(_scooterMesh.transform.localScale, Vector3.one, Time.deltaTime * 16);
        }
        else
        {
            _scooterMesh.transform.localScale = Vector3.Lerp(_scooterMesh.transform.localScale, Vector3.zero, Time.deltaTime * 16);
        }

        scooterSpeed = _currentSpeed;

        // Placed last so conditions that start during this frame drop the scooter before the next
        // update.
        if (scooterEnabled && CanEnableScooter() == false)
        {
            DisableScooter();
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        DisableScooter();
        if (_scooterMesh != null)
        {
            // Termination removes the mesh object entirely, after DisableScooter has released the
            // sources.
            Destroy(_scooterMesh);
        }
    }

    private void StartConversationReceived(Conversation conversation)
    {
        // Only cutscene and mission-dialogue conversations end the scooter; other conversation
        // types leave it running.
        if (conversation.conversationType == Conversation.ConversationType.Cutscene || conversation.conversationType == Conversation.ConversationType.MissionDialogue)
        {
            DisableScooter();
        }
    }
}
