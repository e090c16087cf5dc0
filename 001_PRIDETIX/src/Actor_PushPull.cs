/*
 * Lets an actor grab, push and pull nearby PushPullBox objects, and asks any such box between the
 * actor and its camera to turn transparent. Each update, while nothing is held, it scans for the
 * nearest grabbable grab point, shows or moves a grab prompt, and starts a grab when the ability
 * button is pressed. While holding, override movement and rotation sources lock the actor,
 * AlignToBox snaps it beside the grab point, and CheckPush turns stick input into push or pull
 * requests on the box. _closestGrabPoint is written by the scan and read by StartGrab and
 * AlignToBox, so a grab depends on a scan having found a point first. Death, teleport, tether and
 * mission quit or fail all end in StopGrab plus prompt cleanup.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;

public class Actor_PushPull : ActorBehaviour {
    public bool grabbing => currentBox != null;
    public bool hovering => hoverBox != null;

    public SecureEvent grabBoxEvent { get; private set; } = new SecureEvent();
    public SecureEvent releaseBoxEvent { get; private set; } = new SecureEvent();
    /// <summary>
    /// Invoked with the chosen move type, and only when the box accepts the move in CheckPush.
    /// </summary>
    public PushPullBox.MoveEvent moveBoxEvent { get; private set; } = new PushPullBox.MoveEvent();

    /// <summary>
    /// Sampled with the absolute value of the box's moveTimer to offset the actor along the push
    /// direction while the box moves.
    /// </summary>
    [SerializeField] private AnimationCurve _alignmentCurve = default;
    /// <summary>
    /// Written each frame by GetClosestBox while nothing is held; once a grab starts the scan
    /// stops, so the point stays fixed until StopGrab clears it.
    /// </summary>
    private Transform _closestGrabPoint;
    private MovementSource _movementSource;
    private RotationSource _rotationSource;

    // Cached references
    private Actor_Movement _movement;
    private Actor_Input _input;
    private Actor_Camera2 _camera2;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_Transformation _transformation;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Dodge _dodge;
    private Actor_Teleport _teleport;
    private Actor_HeavyPickUp _heavyPickUp;
    private Actor_Smashing _smashing;
    private Actor_Interaction _interaction;
    private Actor_Attack _attack;
    private Actor_MultiplayerTether _multiplayerTether;
    private Transform _yawRotator;

    /// <summary>
    /// Counts up to a cap of 10 seconds while grabbing and is reset to 0 otherwise; CanPush needs
    /// at least 0.25.
    /// </summary>
    private float _timeSinceGrab;
    /// <summary>
    /// SmoothDamp velocity state for pushPullValue; it must persist between frames for the
    /// smoothing to work.
    /// </summary>
    private float _pushPullValueVelocity;
    /// <summary>
    /// Only CheckPush writes this; AlignToBox and the pushPullValue smoothing read it.
    /// </summary>
    private PushPullBox.MoveType _lastMoveType;

    private ButtonPrompt _grabButtonPrompt;

    /// <summary>
    /// Eased toward -1 while a pull moves the box, +1 while a push moves it, and 0 otherwise, with
    /// a 0.1 second smoothing time.
    /// </summary>
    public float pushPullValue { get; private set; }
    public PushPullBox hoverBox { get; private set; }
    public PushPullBox currentBox { get; private set; }

    #region BEHAVIOUR
    /// <summary>
    /// Caches sibling behaviours, any of which may be missing, and hooks the cleanup handlers.
    /// Teleport start, teleport end and tether all share TeleportReceived.
    /// </summary>
    public override void AssignActorReferences(Actor newActor) {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
        _camera2 = GetBehaviour<Actor_Camera2>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _smashing = GetBehaviour<Actor_Smashing>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _attack = GetBehaviour<Actor_Attack>();
        _multiplayerTether = GetBehaviour<Actor_MultiplayerTether>();

        if(_camera2 != null) {
            _yawRotator = _camera2.yawRotator;
        }

        if(_teleport != null) {
            _teleport.teleportEndEvent.AddListener(TeleportReceived);
            _teleport.teleportStartEvent.AddListener(TeleportReceived);
        }

        if(_multiplayerTether != null) {
            _multiplayerTether.tetherEvent.AddListener(TeleportReceived);
        }

        if(_healthAndDeath != null) {
            _healthAndDeath.dieEvent.AddListener(DieReceived);
        }

        // The mission events are static and are subscribed whatever sibling behaviours exist.
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
    }

    // Note: This is a good example of cleaning up properly. The behaviours checked for exist because of this one, and bad things happen if they're not properly objectcleaned on a death.
    private void DieReceived(DamageInfo damageInfo) {
        StopGrab();
        CleanButtonPrompt();
    }

    private void TeleportReceived() {
        StopGrab();
        CleanButtonPrompt();
    }

    private void MissionQuitReceived(MissionData missionData) {
        StopGrab();
        CleanButtonPrompt();
    }

    public override void UpdateBehaviour() {
        base.UpdateBehaviour();

        // Scanning only while empty-handed keeps hoverBox and _closestGrabPoint unchanged for the
        // whole grab.
        if(currentBox == null) {
            hoverBox = GetClosestBox();
        }

        if(_buttonPrompt != null) {
            if(grabbing) {
                CleanButtonPrompt();
            } else {
                // The prompt is created once at the grab point and then only repositioned; any
                // failing condition removes it.
                if(hovering && CanGrab(hoverBox) && _closestGrabPoint != null) {
                    Vector3 buttonPromptPosition = _closestGrabPoint.position;
                    if(_grabButtonPrompt == null) {
                        _grabButtonPrompt = new ButtonPrompt("Push Pull", ButtonPromptPriorityLevel.PushPull, "Character.AlienAbility1", buttonPromptPosition, false, false);
                        _buttonPrompt.AddButtonPrompt(_grabButtonPrompt);
                    }
                    else {
                        _grabButtonPrompt.UpdatePosition(buttonPromptPosition);
                    }
                }
                else {
                    CleanButtonPrompt();
                }
            }
        }

        if(_input != null) {
            // A press starts a grab. A release stops it only when the box is not mid-move, so
            // letting go during a move does not drop the box on that frame.
            if(_input.inputSystem_Character.alienAbility1.onDown) {
                TryStartGrab();
            } else {
                if(_input.inputSystem_Character.alienAbility1.up && grabbing) {
                    if(!currentBox.moving) {
                        StopGrab();
                    }
                }
            }
        }

        if(grabbing) {
            _timeSinceGrab = Mathf.MoveTowards(_timeSinceGrab, 10f, Time.deltaTime);
            AlignToBox();
            CheckPush();
            // Drives pushPullValue from the box's moving flag and the last move type.
            if (currentBox.moving) {
                if(_lastMoveType == PushPullBox.MoveType.Pull) {
                    pushPullValue = Mathf.SmoothDamp(pushPullValue, -1f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
                } else {
                    pushPullValue = Mathf.SmoothDamp(pushPullValue, 1f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
                }
            } else {
                pushPullValue = Mathf.SmoothDamp(pushPullValue, 0f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
            }
        } else {
            _timeSinceGrab = 0f;
            pushPullValue = Mathf.SmoothDamp(pushPullValue, 0f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
        }

        // This runs every frame whether or not a box is held; without _camera2 it does nothing.
        PerformObjectFade();
    }

    /// <summary>
    /// Does nothing when no prompt exists, so every cleanup path can call it freely.
    /// </summary>
    private void CleanButtonPrompt() {
        if(_grabButtonPrompt != null) {
            _grabButtonPrompt.Destroy();
            _grabButtonPrompt = null;
        }
    }

    public override void TerminateBehaviour() {
        base.TerminateBehaviour();
        StopGrab();
        CleanButtonPrompt();
    }
    #endregion
    #region GRABBING
    /// <summary>
    /// Entry point for the grab button; it acts only on the current hoverBox and only when CanGrab
    /// passes.
    /// </summary>
    public void TryStartGrab() {
        if(CanGrab(hoverBox)) {
            if(_grabButtonPrompt != null) {
                _grabButtonPrompt.ButtonPressed();
            }
            StartGrab(hoverBox);
        }
    }

    /// <summary>
    /// ClearSources runs first so a repeated StartGrab never leaves duplicate movement or rotation
    /// sources. With _movement present, _closestGrabPoint must already be set, because its yaw
    /// seeds the rotation source. grabBoxEvent fires even when box is null.
    /// </summary>
    public void StartGrab(PushPullBox box) {
        ClearSources();
        currentBox = box;
        if (currentBox != null) {
            currentBox.Grab();
        }
        if(_movement != null) {
            _movement.customCharacterController.DisableSnapToGround();

            // A zero-velocity override source at PushPull priority keeps ordinary movement from
            // moving the actor; AlignToBox places it directly instead.
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.PushPull, MovementSource.MotionType.Override, "PushPull");
            _movement.movementGroup.AddMovementSource(_movementSource);

            float startPlayerRotation = _closestGrabPoint.eulerAngles.y;
            _rotationSource = new RotationSource(startPlayerRotation, RotationPriorityLevel.PushPull, "PushPull", 14f);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }
        grabBoxEvent.Invoke();
    }

    /// <summary>
    /// Can run when nothing is held: it then only re-enables ground snapping, clears the state and
    /// still fires releaseBoxEvent.
    /// </summary>
    public void StopGrab() {
        if(_movement != null) {
            _movement.customCharacterController.EnableSnapToGround();
        }
        if (currentBox != null) {
            currentBox.Release();
        }
        currentBox = null;
        _closestGrabPoint = null;
        ClearSources();
        releaseBoxEvent.Invoke();
    }

    /// <summary>
    /// Checks every collider on the Ground layer within 3 units and every grab point its box allows
    /// from the actor's position, keeping the nearest point overall. For example, allowed points
    /// 1.2 and 2.0 units away on two boxes give the box owning the 1.2 point. With no match it
    /// returns null and leaves _closestGrabPoint null.
    /// </summary>
    private PushPullBox GetClosestBox() {
        float closestDistance = Mathf.Infinity;
        PushPullBox closestBox = null;
        Collider[] hits = Physics.OverlapSphere(actor.transform.position, 3f, (1 << LayerMask.NameToLayer("Ground")));
        _closestGrabPoint = null;
        for(int i = 0; i < hits.Length; i++) {
            PushPullBox box = hits[i].GetComponent<PushPullBox>();
            if(box != null) {
                foreach(Transform grabPoint in box.grabPoints) {
                    if(box.CanGrabPoint(grabPoint, actor.transform.position)) {
                        float distance = Vector3.Distance(grabPoint.position, actor.transform.position);
                        if(distance < closestDistance) {
                            closestDistance = distance;
                            closestBox = box;
                            _closestGrabPoint = grabPoint;
                        }
                    }
                }
            }
        }
        return closestBox;
    }

    /// <summary>
    /// False for a null or already grabbed box, while airborne, or while any cached behaviour
    /// reports a blocking state. A missing behaviour skips its check.
    /// </summary>
    private bool CanGrab(PushPullBox box) {
        if(box == null) { 
            return false;
        }

        if(box.grabbed) {
            return false;
        }

        if(_movement != null && !_movement.customCharacterController.grounded) {
            return false;
        }

        if(_transformation != null) {
            if(_transformation.selectionWheelOpen) {
                return false;
            }
        }

        if(_conversation != null) {
            if(_conversation.gameplayStopped) {
                return false;
            }
        }

        if(_healthAndDeath != null) {
            if(_healthAndDeath.dead) {
                return false;
            }
        }

        if(_deathReset != null) {
            if(_deathReset.downed) {
                return false;
            }
        }

        if(_dodge != null) {
            if(_dodge.dodging) {
                return false;
            }
        }

        if(_teleport != null) {
            if(_teleport.teleporting) {
                return false;
            }
        }

        if(_smashing != null) {
            if(_smashing.smashing) {
                return false;
            }
        }

        if(_heavyPickUp != null) {
            if(_heavyPickUp.currentPickup != null) {
                return false;
            }
        }

        if(_interaction != null) {
            if(_interaction.interacting) {
                return false;
            }
        }

        if(_attack != null) {
            if(_attack.attacking) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Yaw comes from Atan2(x, z), so a direction of +Z gives 0 degrees. The actor is placed one
    /// unit behind the grab point along that direction. For example, a grab point at (0,0) and a
    /// box centre at (0,2) give the direction (0,1), a yaw of 0, and an actor position of (0,-1).
    /// Height is kept from the actor's current position.
    /// </summary>
    private void AlignToBox() {
        Vector2 grabPointPlanarPosition = new Vector2(currentBox.transform.position.x, currentBox.transform.position.z);
        Vector2 handGrabPointPlanarPosition = new Vector2(_closestGrabPoint.position.x, _closestGrabPoint.position.z);
        Vector2 dirToBox = (grabPointPlanarPosition - handGrabPointPlanarPosition).normalized;

        float yaw = (Mathf.Atan2(dirToBox.x, dirToBox.y) * Mathf.Rad2Deg);
        _rotationSource.rotation = yaw;
        _movement.AlignInputYaw(_rotationSource.rotation);

        Vector2 handDist = new Vector2(_closestGrabPoint.position.x, _closestGrabPoint.position.z);
        handDist.x -= dirToBox.x;
        handDist.y -= dirToBox.y;
        
        Vector2 targetPosition = new Vector2(actor.transform.position.x, actor.transform.position.z);
        targetPosition = handDist;
        // While the box moves, the curve value shifts the actor toward the box for a push and away
        // from it for a pull, so it follows the box.
        if(_lastMoveType == PushPullBox.MoveType.Push) {
            targetPosition += dirToBox.normalized * _alignmentCurve.Evaluate(Mathf.Abs(currentBox.moveTimer));
        } else if(_lastMoveType == PushPullBox.MoveType.Pull) {
            targetPosition -= dirToBox.normalized * _alignmentCurve.Evaluate(Mathf.Abs(currentBox.moveTimer));
        }

        actor.transform.position = new Vector3(targetPosition.x, actor.transform.position.y, targetPosition.y);
    }

    /// <summary>
    /// Stick input under 0.25 magnitude is ignored. The stick is turned into a world direction
    /// through the camera yaw. An angle under 90 degrees between that direction and the
    /// box-to-actor vector means the input points away from the box, so the move is a pull. For
    /// example, with the actor at z=-1, the box at z=0 and input toward -z, the angle is 0 and the
    /// move is Pull.
    /// </summary>
    private void CheckPush() {
        if(_input != null) {
            if(_input.inputSystem_Character.moveAxis.axis.magnitude > 0.25f) {
                if (CanPush() && _yawRotator != null) {
                    Vector3 dir = _yawRotator.TransformDirection(new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y));
                    Vector2Int pushDir = currentBox.WorldDirectionToPushDirection(dir, _closestGrabPoint);
                    float playerTowardsBoxAngle = Vector3.Angle(dir, actor.transform.position - currentBox.transform.position);
                    _lastMoveType = PushPullBox.MoveType.Push;
                    if(playerTowardsBoxAngle < 90f) {
                        _lastMoveType = PushPullBox.MoveType.Pull;
                    }
                    if (pushDir.magnitude > 0.1f && currentBox.TryMove(pushDir, _lastMoveType)) {
                        moveBoxEvent.Invoke(_lastMoveType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Blocks pushing for the first 0.25 seconds of a grab, so the press that started the grab
    /// can't also move the box.
    /// </summary>
    public bool CanPush() {
        if (_timeSinceGrab < 0.25f) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Casts from 1.5 units above the actor's position to the camera and asks every Ground-layer
    /// hit carrying a PushPullBox to go transparent.
    /// </summary>
    private void PerformObjectFade() {
        if(_camera2 == null) {
            return;
        }
        Vector3 origin = actor.transform.position + Vector3.up * 1.5f;
        Vector3 dir = _camera2.camera.transform.position - origin;
        float dist = dir.magnitude;
        dir /= dist;

        RaycastHit[] hits = Physics.RaycastAll(origin, dir, dist, (1 << LayerMask.NameToLayer("Ground")));
        foreach(RaycastHit hit in hits) {
            PushPullBox box = hit.collider.GetComponent<PushPullBox>();
            if(box != null) {
                box.SetTransparent();
            }
        }
    }

    /// <summary>
    /// Destroys and nulls both sources, so it can be called repeatedly.
    /// </summary>
    private void ClearSources() {
        if(_movementSource != null) {
            _movementSource.Destroy();
            _movementSource = null;
        }

        if(_rotationSource != null) {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }
    #endregion
}
