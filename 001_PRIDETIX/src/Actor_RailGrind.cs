/*
 * Lets an actor attach to, ride and leave grind rails built on PathCreation paths, driven from the
 * fixed-step update. While off a rail, each fixed step searches nearby rail segments, shows a jump
 * prompt at the nearest point and attaches when no other state blocks it. While on a rail, it
 * advances a signed speed along the path, pins the actor to the rail point, and drives its yaw,
 * the camera and an override movement source. Dismount ends a ride and hands the exit velocity to
 * the movement source, which the next step's cleanup removes. The rotation, movement,
 * gravity-freeze, camera and prompt objects are created lazily and must be released through
 * Dismount and the cleanup methods.
 */
using UnityEngine;
using PathCreation;
using PRIDETIX.Common.Utility;

public class Actor_RailGrind : ActorBehaviour
{
    private Actor_Movement _movement;
    private Actor_Input _input;
    private Actor_Camera2 _camera2;
    private Actor_SuperSpeed _superSpeed;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_TriggerObjects _triggerObjects;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Dodge _dodge;
    private Actor_Teleport _teleport;
    private Actor_Interaction _interaction;
    private Actor_Attack _attack;
    private Actor_MultiplayerTether _multiplayerTether;

    /// <summary>
    /// Rail being ridden; null means not grinding, which is what the grinding property reports.
    /// </summary>
    private GrindRail _currentRail;
    /// <summary>
    /// The two most recently left rails. CheckAttachToRail skips them until timeSinceGrinding
    /// exceeds 0.75 s, so a rider who just dismounted is not pulled straight back on.
    /// </summary>
    private GrindRail _lastGrindRail;
    private GrindRail _lastLastGrindRail;
    /// <summary>
    /// Position on the current rail in path distance. It is advanced each fixed step and turned
    /// back into points, directions and rotations with the Stop end instruction.
    /// </summary>
    private float _distanceAlongPath;

    private RotationSource _rotationSource;
    private MovementSource _movementSource;
    private GravityFreeze _gravityFreeze;

    /// <summary>
    /// Seconds spent on the current rail, held at zero while off it. It gates the jump dismount at
    /// 0.4 s and drives the snap-on blend in UpdateCharacterMovement.
    /// </summary>
    private float _timeSpentGrinding;

    [SerializeField]
    private float _minGrindSpeed;
    [SerializeField]
    private float _maxGrindSpeed;
    /// <summary>
    /// Signed speed: positive runs toward the path end, negative toward its start when grinding in
    /// reverse. It is reset to _minGrindSpeed only on ground, so speed carries from rail to rail
    /// through the air.
    /// </summary>
    private float _currentGrindSpeed;
    /// <summary>
    /// Counts up to 100 seconds after a jump dismount; it is only written in this class.
    /// </summary>
    private float _timeSinceJumpDismount;

    /// <summary>
    /// Recorded every fixed step while not grinding, airborne too. It therefore holds the position
    /// from just before attaching and is the start point of the snap blend.
    /// </summary>
    private Vector3 _lastPositionOnGround;
    private ButtonPrompt _railButtonPrompt;
    private CameraSource _cameraSource;

    public bool grinding { get { return _currentRail != null; } }
    public GrindEvent grindStartedEvent { get; private set; } = new GrindEvent();
    public GrindEvent grindEndedEvent { get; private set; } = new GrindEvent();

    public bool grindingInReverse { get; private set; }
    public Quaternion railRotation { get; private set; }
    public Vector3 railDirection { get; private set; }
    public GrindRail hoverRail { get; private set; }
    public Vector3 hoverPoint { get; private set; }
    /// <summary>
    /// Zero while grinding, then counts up toward 100 seconds. Landing on ground sets it to 10,
    /// which ends the recent-rail block at once.
    /// </summary>
    public float timeSinceGrinding { get; private set; }

    // Setup, initialize

    public override void AssignActorReferences(Actor newActor)
    {
        // Any referenced behaviour may be missing. Each subscription below is skipped for a
        // missing one.
        base.AssignActorReferences(newActor);
        // Find references to other behaviors that this behavior may use
        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
        _camera2 = GetBehaviour<Actor_Camera2>();
        _superSpeed = GetBehaviour<Actor_SuperSpeed>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _attack = GetBehaviour<Actor_Attack>();
        _multiplayerTether = GetBehaviour<Actor_MultiplayerTether>();

        if (_movement != null)
        {
            _movement.customCharacterController.jumpEvent.AddListener(JumpEventReceived);
        }
        if (_multiplayerTether != null)
        {
            _multiplayerTether.tetherEvent.AddListener(TetherReceived);
        }
        if (_teleport != null)
        {
            // Teleport start and teleport end both end the ride through the same handler as a
            // tether.
            _teleport.teleportEndEvent.AddListener(TetherReceived);
            _teleport.teleportStartEvent.AddListener(TetherReceived);
        }
        if (_healthAndDeath != null)
        {
            _healthAndDeath.dieEvent.AddListener(DieReceived);
        }

        // Quitting or failing a mission ends the ride the same way as death or a tether.
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
    }

    /// <summary>
    /// Each external interruption runs the same three steps. Dismount sets the exit velocity, then
    /// CleanUpMovementSources removes that source at once, so the actor keeps no rail momentum.
    /// </summary>
    private void DieReceived(DamageInfo damageInfo)
    {
        Dismount();
        CleanUpMovementSources();
        CleanRailButtonPrompt();
    }

    private void MissionQuitReceived(MissionData missionData)
    {
        Dismount();
        CleanUpMovementSources();
        CleanRailButtonPrompt();
    }

    private void TetherReceived()
    {
        Dismount();
        CleanUpMovementSources();
        CleanRailButtonPrompt();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // Speed starts at the minimum; MoveAlongRail resets it there whenever the actor stands on
        // ground.
        _currentGrindSpeed = _minGrindSpeed;
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        // Timers and rail motion run before the grinding check, so the distance that
        // CheckReachEndOfRail tests already includes this step's advance. The step that attaches
        // does not advance yet.
        UpdateTimers();
        MoveAlongRail();

        // Not grinding
        if (_currentRail == null)
        {
            // Off the rail, sources left from the last ride are removed before a new rail is
            // sought. An exit velocity set by Dismount therefore lasts until this point of the
            // next fixed step.
            CleanUpMovementSources();
            CheckAttachToRail();
            return;
        }

        // Grinding
        CleanRailButtonPrompt();
        // At a rail end the actor has already been dismounted and launched, so the rest of the
        // step is skipped.
        if (CheckReachEndOfRail()) return;

        // Get direction on rail
        railRotation = _currentRail.path.path.GetRotationAtDistance(_distanceAlongPath, EndOfPathInstruction.Stop);
        railDirection = _currentRail.path.path.GetDirectionAtDistance(_distanceAlongPath, EndOfPathInstruction.Stop);

        AlignCamera();
        UpdateCharacterMovement();
        AlignPlayer();

        // SnapMesh is repeated in LateUpdateBehaviour so the fighter mesh follows the position set
        // here.
        if (GetBehaviour<Actor_Animation_Fighter>() != null)
        {
            GetBehaviour<Actor_Animation_Fighter>().SnapMesh();
        }
    }

    private void UpdateTimers()
    {
        if (_currentRail == null)
        {
            if (_movement != null)
            {
                if (_movement.customCharacterController.grounded)
                {
                    // Not grinding and on the ground, recent rails may be attached to again
                    timeSinceGrinding = 10;
                }
            }

            // Not grinding
            timeSinceGrinding = Mathf.MoveTowards(timeSinceGrinding, 100, Time.fixedDeltaTime);
            _timeSpentGrinding = 0;
        }
        else
        {
            // Grinding
            timeSinceGrinding = 0;
            _timeSpentGrinding = Mathf.MoveTowards(_timeSpentGrinding, 1000, Time.fixedDeltaTime);
        }
    }

    private void AlignPlayer()
    {
        // The first call registers a yaw source at the rail's forward yaw. Later calls point both
        // the actor and the input yaw along travel, adding 180 degrees in reverse so the actor
        // faces toward the path start.
        if (_movement != null)
        {
            if (_rotationSource == null)
            {
                _rotationSource = new RotationSource(railRotation.eulerAngles.y, RotationPriorityLevel.RailGrind, "Rail grind", 5);
                _movement.yawRotationGroup.AddRotationSource(_rotationSource);
            }
            else
            {
                if (grindingInReverse)
                {
                    _rotationSource.rotation = railRotation.eulerAngles.y + 180;
                    _movement.AlignInputYaw(railRotation.eulerAngles.y + 180);
                }
                else
                {
                    _rotationSource.rotation = railRotation.eulerAngles.y;
                    _movement.AlignInputYaw(railRotation.eulerAngles.y);
                }
            }
        }
    }

    private void UpdateCharacterMovement()
    {
        if (_movement != null)
        {
            // Zero fall speed, a zero-movement override source and a gravity freeze stop the
            // character controller from moving the actor; the transform is then written directly.
            _movement.customCharacterController.SetFallSpeed(0);

            // Add movement source
            if (_movementSource == null)
            {
                _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.RailGrind, MovementSource.MotionType.Override, "Rail grind");
                _movement.movementGroup.AddMovementSource(_movementSource);
            }

            // Freeze gravity
            if (_gravityFreeze == null)
            {
                _gravityFreeze = new GravityFreeze("Rail grind");
                _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
            }

            // Blends from the pre-attach position to the rail point with t equal to time on rail ×
            // 4, which Lerp clamps at 1, so the snap completes after 0.25 s. For example, at 0.1 s
            // the actor is 40% of the way there.
            Vector3 nextPosition = Vector3.Lerp(
                _lastPositionOnGround,
                _currentRail.path.path.GetPointAtDistance(_distanceAlongPath, EndOfPathInstruction.Stop), _timeSpentGrinding * 4);

            actor.transform.position = nextPosition;
        }
    }

    private void MoveAlongRail()
    {
        // Off the rail, this records the position and resets speed on ground; on the rail, it
        // ramps the signed speed and advances _distanceAlongPath.
        if (_currentRail == null)
        {
            if (_movement != null)
            {
                if (_movement.customCharacterController.grounded)
                {
                    _currentGrindSpeed = _minGrindSpeed;
                }
            }

            // Not grinding
            _lastPositionOnGround = actor.transform.position;
            return;
        }

        // Update grind speed
        if (grindingInReverse)
        {
            // Speed magnitude ramps by 7.5 per second toward _maxGrindSpeed, but the Min/Max
            // target never pulls a faster entry speed back down. For example, with a max of 20, an
            // entry at 30 stays at 30, and an entry at 10 reaches 20 after about 1.33 s.
            _currentGrindSpeed = Mathf.MoveTowards(_currentGrindSpeed, Mathf.Min(_currentGrindSpeed, -_maxGrindSpeed), Time.fixedDeltaTime * 7.5f);
        }
        else
        {
            _currentGrindSpeed = Mathf.MoveTowards(_currentGrindSpeed, Mathf.Max(_currentGrindSpeed, _maxGrindSpeed), Time.fixedDeltaTime * 7.5f);
        }

        // Scale speed with rail scale
        float railSize = (_currentRail.transform.localScale.x + _currentRail.transform.localScale.y + _currentRail.transform.localScale.z) / 3;

        // Update distance along path
        if (_superSpeed != null && _superSpeed.superSpeedState == Actor_SuperSpeed.SuperSpeedState.Tier1)
        {
            // Tier1 super speed grinds 1.45 times faster. For example, speed 20, a 0.02 s step and
            // scale 1 advance 0.4 normally and 0.58 in Tier1.
            _distanceAlongPath += Time.fixedDeltaTime * _currentGrindSpeed * 1.45f / railSize;
        }
        else
        {
            _distanceAlongPath += Time.fixedDeltaTime * _currentGrindSpeed / railSize;
        }
    }    

    private void AlignCamera()
    {
        if (grinding)
        {
            // Add camera source
            if (_cameraSource == null)
            {
                // Without an Actor_Camera2 the source starts at the actor's transform and is not
                // registered with a camera.
                _cameraSource = new CameraSource(CameraPriorityLevel.Grinding, _camera2 != null ? _camera2.camera.transform.position : actor.transform.position, _camera2 != null ? _camera2.camera.transform.rotation : actor.transform.rotation, 60, 0, false, "Grind");
                if (_camera2 != null)
                {
                    _camera2.AddCameraSource(_cameraSource);
                    // The source blends in over 0.5 s from the camera's current pose, so the view
                    // does not jump when grinding starts.
                    _cameraSource.TransitionIn(0.5f, AnimationCurve.EaseInOut(0, 0, 1, 1));
                }
            }

            if (grindingInReverse)
            {
                // Each step slerps a fraction of 8 × the fixed step (0.16 at 0.02 s) toward a
                // 15-degree downward pitch facing the direction of travel.
                _cameraSource.rotation = Quaternion.Slerp(_cameraSource.rotation, Quaternion.Euler(15, railRotation.eulerAngles.y + 180, 0), Time.fixedDeltaTime * 8);
            }
            else
            {
                _cameraSource.rotation = Quaternion.Slerp(_cameraSource.rotation, Quaternion.Euler(15, railRotation.eulerAngles.y, 0), Time.fixedDeltaTime * 8);
            }
            // Targets 5 units behind and 3 above the actor, using the actor's forward, which
            // AlignPlayer turns along the direction of travel.
            _cameraSource.position = Vector3.Slerp(_cameraSource.position, actor.transform.position - actor.transform.forward * 5 + Vector3.up * 3, Time.fixedDeltaTime * 8);
        }
    }

    private void CheckAttachToRail()
    {
        // Neutral values while off a rail; they are replaced if this call attaches.
        railRotation = Quaternion.identity;
        railDirection = Vector3.up;

        float minDistance = Mathf.Infinity;
        bool closeToRail = false;

        // This value is compared with squared distances, so segments within 3 units count as
        // close.
        float radius = 9f;

        foreach (GrindRail grindRail in GrindRail.grindRails)
        {
            // Only the two rails left most recently are blocked, and only for 0.75 s after leaving
            // them.
            if (grindRail == _lastGrindRail || grindRail == _lastLastGrindRail)
            {
                if (timeSinceGrinding <= 0.75f)
                    continue;
            }

            foreach (GrindRailChunk chunk in grindRail.chunks)
            {
                // Chunk bounds act as a cheap filter; only segments of chunks that contain the
                // actor position are measured.
                if (chunk.bounds.Contains(actor.transform.position))
                {
                    // Segment i runs from path vertex i to i + 1, so the last index used is
                    // endIndex - 1.
                    for (int i = chunk.startIndex; i <= chunk.endIndex - 1; i++)
                    {
                        Vector3 startPoint = grindRail.path.path.GetPoint(i);
                        Vector3 endPoint = grindRail.path.path.GetPoint(i + 1);
                        Vector3 closestLinePoint = ExtensionFunctions.NearestPointOnLine(actor.transform.position, startPoint, endPoint);
                        float distance = Vector3.SqrMagnitude(closestLinePoint - actor.transform.position);

                        // A segment counts only if it is within range and nearer than every
                        // earlier segment checked in this call, across all rails.
                        if (distance < radius && distance < minDistance)
                        {
                            minDistance = distance;
                            closeToRail = true;

                            // A newly found hover point snaps into place. An existing one eases
                            // toward the new point at 6 × the fixed step per step, so the prompt
                            // does not jump between segments.
                            if (hoverRail == null)
                            {
                                hoverPoint = closestLinePoint;
                            }
                            else
                            {
                                hoverPoint = Vector3.Lerp(hoverPoint, closestLinePoint, Time.fixedDeltaTime * 6);
                            }
                            hoverRail = grindRail;

                            if (CanGrind())
                            {
                                grindStartedEvent.Invoke(grindRail);
                                grindRail.grindEvent.Invoke();

                                _currentRail = grindRail;
                                // Maps the point's offset along the segment into path distance.
                                // For example, vertex distances 10 and 14, a segment length of 4
                                // and a point 1 unit from the start give 11.
                                float startDistance = grindRail.path.path.cumulativeLengthAtEachVertex[i];
                                float endDistance = grindRail.path.path.cumulativeLengthAtEachVertex[i + 1];
                                float fraction = Vector3.Distance(startPoint, closestLinePoint);
                                float total = Vector3.Distance(startPoint, endPoint);
                                _distanceAlongPath = Map.map(fraction, 0.0f, total, startDistance, endDistance);

                                railRotation = _currentRail.path.path.GetRotationAtDistance(_distanceAlongPath, EndOfPathInstruction.Stop);
                                railDirection = _currentRail.path.path.GetDirectionAtDistance(_distanceAlongPath, EndOfPathInstruction.Stop);
                                // Compares horizontal facing with the rail's horizontal direction.
                                // Facing along the rail grinds forward; anything else, including
                                // facing perpendicular to it, grinds in reverse.
                                if (Vector2.Dot(new Vector2(actor.transform.forward.x, actor.transform.forward.z), new Vector2(railDirection.x, railDirection.z)) > 0)
                                {
                                    grindingInReverse = false;
                                    Vector3 projection = Vector3.Project(_movement.movementGroup.GetFinalMovement(), railDirection);
                                    // Entry speed is the larger of the current movement projected
                                    // on the rail and the carried speed's magnitude, signed by
                                    // direction. For example, moving at 8 along the rail with 12
                                    // carried gives 12, or -12 in reverse.
                                    _currentGrindSpeed = Mathf.Max(projection.magnitude, Mathf.Abs(_currentGrindSpeed));
                                }
                                else
                                {
                                    grindingInReverse = true;
                                    Vector3 projection = Vector3.Project(_movement.movementGroup.GetFinalMovement(), -railDirection);
                                    _currentGrindSpeed = Mathf.Min(-projection.magnitude, -Mathf.Abs(_currentGrindSpeed));
                                }
                            }
                        }
                    }

                    // Once attached, the remaining chunks of this rail are not scanned.
                    if (_currentRail != null)
                    {
                        break;
                    }
                }
            }
        }

        // The prompt follows the hover point while any rail is in range; the grinding branch
        // removes it on the next step after attaching.
        if (closeToRail)
        {
            if (_buttonPrompt != null)
            {
                Vector3 worldPosition = hoverPoint;

                if (_railButtonPrompt == null)
                {
                    _railButtonPrompt = new ButtonPrompt("Grind Rail",
                        ButtonPromptPriorityLevel.GrindRail, "Character.Jump", worldPosition, false, false);
                    _buttonPrompt.AddButtonPrompt(_railButtonPrompt);
                }
                else
                {
                    _railButtonPrompt.UpdatePosition(worldPosition);
                }
            }
        }
        else
        {
            CleanRailButtonPrompt();
            hoverRail = null;
        }
    }

    private bool CheckReachEndOfRail()
    {
        // Returns true when the ride ended this step. Closed loops wrap the distance by one path
        // length so riding continues; open rails end at either path end with a jump of 6.
        if (_currentRail.path.path.isClosedLoop)
        {
            // Wrap distance when crossing the end of a closed loop
            if (grindingInReverse)
            {
                if (_distanceAlongPath < 0)
                {
                    _distanceAlongPath += _currentRail.path.path.length;
                }
            }
            else
            {
                if (_distanceAlongPath > _currentRail.path.path.length)
                {
                    _distanceAlongPath -= _currentRail.path.path.length;
                }
            }
        }
        else
        {
            // Check reach beginning
            if (grindingInReverse && _distanceAlongPath <= 0)
            {
                Dismount();
                _movement.Jump(6);
                return true;
            }

            // Check reach end
            if (!grindingInReverse && _distanceAlongPath >= _currentRail.path.path.length)
            {
                Dismount();
                _movement.Jump(6);
                return true;
            }
        }
        return false;
    }

    private void CleanRailButtonPrompt()
    {
        if (_railButtonPrompt != null)
        {
            _railButtonPrompt.Destroy();
            _railButtonPrompt = null;
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        _timeSinceJumpDismount = Mathf.MoveTowards(_timeSinceJumpDismount, 100, Time.deltaTime);

        // Jump input is read in the per-frame update. A press dismounts only after 0.4 s on the
        // rail and not on a forced rail, and it launches with a jump of 12, twice the end-of-rail
        // jump.
        if (_currentRail != null && _input != null)
        {
            if (_input.inputSystem_Character.jump.onDown)
            {
                if (_timeSpentGrinding > 0.4f && _currentRail.forcedRail == false)
                {
                    Dismount();

                    _movement.Jump(12);
                    _timeSinceJumpDismount = 0;
                }
            }
        }
    }

    public override void LateUpdateBehaviour()
    {
        base.LateUpdateBehaviour();

        // Repeats the fixed-step SnapMesh every rendered frame while grinding.
        if (grinding)
        {
            if (GetBehaviour<Actor_Animation_Fighter>() != null)
            {
                GetBehaviour<Actor_Animation_Fighter>().SnapMesh();
            }
        }
    }

    // Checks
    private bool CanGrind()
    {
        // Returns false if any referenced behaviour reports grounded, stopped gameplay, dead,
        // downed, dodging, teleporting, interacting or attacking. A missing behaviour never blocks
        // grinding.
        if (_movement != null)
        {
            if (_movement.IsGrounded())
                return false;
        }
        if (_conversation != null)
        {
            if (_conversation.gameplayStopped)
                return false;
        }
        if (_healthAndDeath != null)
        {
            if (_healthAndDeath.dead)
                return false;
        }
        if (_deathReset != null)
        {
            if (_deathReset.downed)
                return false;
        }
        if (_dodge != null)
        {
            if (_dodge.dodging)
                return false;
        }
        if (_teleport != null)
        {
            if (_teleport.teleporting)
                return false;
        }
        if (_interaction != null)
        {
            if (_interaction.interacting)
                return false;
        }
        if (_attack != null)
        {
            if (_attack.attacking)
                return false;
        }

        return true;
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Uses the same teardown as the interruption handlers, so the ride's rotation, movement,
        // gravity and prompt objects are removed.
        Dismount();
        CleanUpMovementSources();
        CleanRailButtonPrompt();
    }

    // Called

    public void Dismount()
    {
        // When not on a rail, only the gravity freeze and the camera source are released, so
        // repeated calls change nothing further.
        if (_currentRail != null)
        {
            // Shifts the recent-rail history, so the rail just left and the one before it are
            // skipped by CheckAttachToRail for a while.
            _lastLastGrindRail = _lastGrindRail;
            _lastGrindRail = _currentRail;

            if (_movementSource != null)
            {
                if (grindingInReverse)
                {
                    // Both branches give the same result because _currentGrindSpeed is already
                    // negative in reverse, so the exit velocity points along travel. The source
                    // stays registered, so this velocity applies until the next fixed step's
                    // cleanup.
                    _movementSource.movement = railDirection * _currentGrindSpeed;
                }
                else
                {
                    _movementSource.movement = railDirection * _currentGrindSpeed;
                }
            }

            _distanceAlongPath = 0;
            // Zeroing starts the 0.75 s block on the rails just recorded.
            timeSinceGrinding = 0;

            grindEndedEvent.Invoke(_currentRail);
            _currentRail = null;
        }
        if (_gravityFreeze != null)
        {
            _gravityFreeze.Destroy();
            _gravityFreeze = null;
        }
        if (_cameraSource != null)
        {
            // The camera blends out over 0.5 s; the reference is dropped so the next ride creates
            // a new source.
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0, 0, 1, 1));
            _cameraSource = null;
        }
    }

    private void CleanUpMovementSources()
    {
        // Each lazily created source is destroyed and cleared so the next ride recreates it;
        // Dismount may already have released the gravity freeze.
        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }
        if (_gravityFreeze != null)
        {
            _gravityFreeze.Destroy();
            _gravityFreeze = null;
        }
    }

    private void JumpEventReceived()
    {
        // Any character-controller jump ends the ride.
        Dismount();
    }
}
