/*
 * Runs the puzzle abilities: grabbing a cart edge to push or pull it, a timed trance that
 * teleports the actor to the puzzle's reset point, a short teleport hold, and walking across a
 * queue of boogie tiles. Each ability takes over the actor by adding override MovementSource and
 * RotationSource entries to Actor_Movement's groups, and destroys them when it ends. Its trance
 * and grab SecureEvents tell animation code to change pose. UpdateBehaviour runs the grab flow
 * each frame: it finds the nearest grabbable edge, shows a button prompt, starts or stops the grab
 * from the ability button, and smooths pushPullValue. Running coroutines are kept in fields so
 * that a restart or TerminateBehaviour can stop them first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class Actor_LordDecibel : ActorBehaviour
{
    [SerializeField]
    private Transform _omnitrixSparks;
    [SerializeField]
    private Transform _wristBone;
    [SerializeField]
    private Transform _tranceParticles;

    private Actor_Movement _movement;
    private Actor_Input _input;
    private Actor_Camera _cameraOld;
    private Actor_Camera2 _camera;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_Interaction _interaction;

    /// <summary>
    /// The held edge; being non-null is what the grabbing property reports.
    /// </summary>
    private Decibel_PushCartEdge _currentPushCartEdge;
    /// <summary>
    /// Created in StartGrab and destroyed by ClearPushCartSources; they hold the actor still and
    /// face it along the edge's yaw.
    /// </summary>
    private MovementSource _pushCartMovementSource;
    private RotationSource _pushCartRotationSource;

    /// <summary>
    /// Tiles waiting to be crossed. The first tile added starts a routine at once; later ones are
    /// taken from index 0 as each step finishes.
    /// </summary>
    private List<Decibel_BoogieTile> _boogieTileQueue = new List<Decibel_BoogieTile>();

    /// <summary>
    /// Set from Actor_Camera2 when present, else from Actor_Camera; it turns stick input into a
    /// world direction in CheckPush.
    /// </summary>
    private Transform _yawRotator;
    /// <summary>
    /// Counts up while grabbing, capped at 10, and resets to 0 otherwise; CanPush needs at least
    /// 0.25 s.
    /// </summary>
    private float _timeSinceGrab;
    /// <summary>
    /// SmoothDamp velocity state for pushPullValue, carried between frames.
    /// </summary>
    private float _pushPullValueVelocity;

    private IEnumerator _currentTranceRoutine;
    private IEnumerator _currentBoogieRoutine;
    private IEnumerator _currentTeleportRoutine;

    private MovementSource _tranceMovementSource;
    private RotationSource _tranceRotationSource;
    private MovementSource _boogieMovementSource;
    private RotationSource _boogieRotationSource;

    /// <summary>
    /// False during the centering phase of a boogie step, so tiles stepped on then are ignored
    /// rather than queued.
    /// </summary>
    private bool _canAcceptNewBoogieTiles;

    private ButtonPrompt _grabButtonPrompt;

    [SerializeField]
    protected List<GameEventTrigger> _triggersOnTrance;

    /// <summary>
    /// Static, so the flag is shared by every instance and set by the global decibel room events.
    /// </summary>
    private static bool inDecibelRoom;

    public bool grabbing
    {
        get
        {
            return _currentPushCartEdge != null;
        }
    }
    /// <summary>
    /// Blocks grabbing in CanGrab for as long as any tile is queued.
    /// </summary>
    public bool boogieing
    {
        get
        {
            return _boogieTileQueue.Count > 0;
        }
    }
    public bool inTrance
    {
        get;
        private set;
    }
    public float pushPullValue
    {
        get;
        private set;
    }
    /// <summary>
    /// Also invoked at the start of each boogie step and by StartTeleport, so the dance pose is
    /// reused for all three.
    /// </summary>
    public SecureEvent enterTranceEvent
    {
        get;
        private set;
    } = new SecureEvent();
    public SecureEvent exitTranceEvent
    {
        get;
        private set;
    } = new SecureEvent();
    public SecureEvent grabEvent
    {
        get;
        private set;
    } = new SecureEvent();
    public SecureEvent releaseEvent
    {
        get;
        private set;
    } = new SecureEvent();
    public SecureEvent enterTeleportEvent
    {
        get;
        private set;
    } = new SecureEvent();

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();    
        _input = GetBehaviour<Actor_Input>();
        _cameraOld = GetBehaviour<Actor_Camera>();
        _camera = GetBehaviour<Actor_Camera2>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _interaction = GetBehaviour<Actor_Interaction>();

        if(_cameraOld != null)
            _yawRotator = _cameraOld.yawRotator;
        // Assigned after the old camera, so Actor_Camera2's rotator wins when both exist.
        if(_camera != null)
            _yawRotator = _camera.yawRotator;

        // Omnitrix sparks
        _omnitrixSparks.parent = _wristBone;

        _tranceParticles.gameObject.SetActive(false);
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // Tiles are accepted until a boogie step enters its centering phase.
        _canAcceptNewBoogieTiles = true;

        GlobalReferences.instance.decibelStartEvent.AddListener(StartDecibelRoom);
        GlobalReferences.instance.decibelCompleteEvent.AddListener(CompleteDecibelRoom);
        GlobalReferences.instance.decibelQuitEvent.AddListener(QuitDecibelRoom);
    }

    /// <summary>
    /// Every ability is torn down. StopTrance and StopBoogieing invoke exitTranceEvent, and
    /// StopGrab invokes releaseEvent, even when nothing was active.
    /// </summary>
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        StopTrance();
        StopGrab();
        StopBoogieing();
        CleanGrabButtonPrompt();
    }

    public void StartTrance()
    {
        // inTrance is shared with StartTeleport, so a call during a trance or a teleport is
        // ignored.
        if (!inTrance)
        {
            enterTranceEvent.Invoke();
            inTrance = true;

            // A trance always releases any held cart before taking over movement.
            StopGrab();

            // Stop any other routines
            if (_currentTranceRoutine != null)
            {
                StopCoroutine(_currentTranceRoutine);
                _currentTranceRoutine = null;
            }

            //Then start this one
            _currentTranceRoutine = TranceRoutine();
            StartCoroutine(_currentTranceRoutine);
        }
    }

    /// <summary>
    /// Clears inTrance whichever routine set it. It is also reached at the end of TranceRoutine,
    /// after the sources there are already destroyed and nulled.
    /// </summary>
    public void StopTrance()
    {
        exitTranceEvent.Invoke();
        inTrance = false;

        //Stop this one
        if (_currentTranceRoutine != null)
        {
            StopCoroutine(_currentTranceRoutine);
            _currentTranceRoutine = null;
        }

        // Both sources are created together, so checking the movement source covers the rotation
        // source too.
        if (_tranceMovementSource != null)
        {
            _tranceMovementSource.Destroy();
            _tranceRotationSource.Destroy();
            _tranceMovementSource = null;
            _tranceRotationSource = null;
        }
        _tranceParticles.gameObject.SetActive(false);
    }

    private IEnumerator TranceRoutine()
    {
        GameEventManager.Execute(_triggersOnTrance);
        _tranceParticles.gameObject.SetActive(true);

        // The locals keep the sources reachable for cleanup at the end even if StopTrance nulls
        // the fields first.
        MovementSource tranceMovementSource = _tranceMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.DanceTrance, MovementSource.MotionType.Override, "Trance Tile");
        // The held yaw is the actor's current facing, so the actor freezes where it stands.
        RotationSource tranceRotationSource = _tranceRotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.DanceTrance, "Trance Tile", 10);

        Actor_Movement movement = actor.GetBehaviour<Actor_Movement>();
        if(movement != null)
        {
            movement.movementGroup.AddMovementSource(tranceMovementSource);
            movement.yawRotationGroup.AddRotationSource(tranceRotationSource);
        }

        // The actor stays frozen for 3 seconds before the teleport.
        yield return new WaitForSeconds(3);

        // Do effect 
        new GameEventTrigger()
        {
            // Builds a one-off trigger that maps the id "PositionObject" to the current puzzle's
            // reset point and fires the global teleport event with it.
            gameEventData = GlobalReferences.instance.teleportPlayerToObjectEvent,
            objects = new List<GameEventTrigger.ObjectIDPair>
            {
                new GameEventTrigger.ObjectIDPair{ id = "PositionObject", value = DecibelPuzzle.current.resetPoint }
            }
        }.Trigger(true);

        // One frame passes after the teleport before the sources are released and the trance ends.
        yield return null;

        tranceMovementSource.Destroy();
        tranceRotationSource.Destroy();
        _tranceMovementSource = null;
        _tranceRotationSource = null;
        _tranceParticles.gameObject.SetActive(false);
        StopTrance();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Without input there is no prompt and no button handling, but an existing grab is still
        // updated below.
        if (_input != null)
        {
            //Detect pushcart
            Decibel_PushCartEdge closestEdge = GetClosestPushCartEdge();
            // The prompt is shown only when a grab would succeed and none is held. It is created
            // once and then moved to follow whichever edge is nearest.
            if(CanGrab(closestEdge) && !grabbing)
            {
                Vector3 position = closestEdge.transform.position;

                if (_buttonPrompt != null)
                {
                    if (_grabButtonPrompt == null)
                    {
                        _grabButtonPrompt = new ButtonPrompt("Decibel Grab", ButtonPromptPriorityLevel.PushPull, "Character.AlienAbility1", position, false, false);
                        _buttonPrompt.AddButtonPrompt(_grabButtonPrompt);
                    }
                    else
                    {
                        _grabButtonPrompt.UpdatePosition(position);
                    }
                }
            }
            else
            {
                CleanGrabButtonPrompt();
            }

            //Start push
            if(_input.inputSystem_Character.alienAbility1.onDown)
            {
                TryStartGrab(closestEdge);
            }
            else if (_input.inputSystem_Character.alienAbility1.up && grabbing)
                StopGrab();
        }

        if( grabbing)
        {
            // MoveTowards at the frame time counts real seconds up to a 10-second cap; only the
            // 0.25-second threshold in CanPush reads it.
            _timeSinceGrab = Mathf.MoveTowards(_timeSinceGrab, 10f, Time.deltaTime);
            
            AlignToPushCart();
            CheckPush();

            // pushPullValue eases toward +1 when pushing, -1 when pulling and 0 otherwise, with a
            // 0.1 s smooth time; the animation reads it as a blend.
            if(_currentPushCartEdge.pushing)
            {
                pushPullValue = Mathf.SmoothDamp(pushPullValue, 1f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
            }
            else if(_currentPushCartEdge.pulling)
            {
                pushPullValue = Mathf.SmoothDamp(pushPullValue, -1f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
            }
            else
            {
                pushPullValue = Mathf.SmoothDamp(pushPullValue, 0f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
            }
        }
        else
        {
            _timeSinceGrab = 0;
            pushPullValue = Mathf.SmoothDamp(pushPullValue, 0f, ref _pushPullValueVelocity, 0.1f, Mathf.Infinity, Time.deltaTime);
        }
    }

    private Decibel_PushCartEdge GetClosestPushCartEdge()
    {
        float closestDistance = Mathf.Infinity;
        Decibel_PushCartEdge closestEdge = null;

        // Shifting 1 by the layer index builds the mask, so only colliders on the "Ground" layer
        // within 1 unit are found.
        var closestToUs = Physics.OverlapSphere(actor.transform.position, 1f, 1 << LayerMask.NameToLayer("Ground"));
        foreach(var col in closestToUs)
        {
            // The edge component must sit on the collider's own GameObject.
            var edge = col.GetComponent<Decibel_PushCartEdge>();
            if(edge != null)
            {
                if (edge.CanBeGrabbed())
                {
                    // Distance is measured to the edge's transform, not to the collider surface.
                    // With grabbable edges at 0.4 and 0.8 units, the 0.4 one is returned; with
                    // none, the result is null.
                    float distance = Vector3.Distance(edge.transform.position, actor.transform.position);
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestEdge = edge;
                    }
                }
            }
        }

        return closestEdge;
    }

    public void TryStartGrab(Decibel_PushCartEdge closestEdge)
    {
        if (CanGrab(closestEdge))
        {
            StartGrab(closestEdge);
        }
    }
    
    private void CleanGrabButtonPrompt()
    {
        if(_grabButtonPrompt != null)
        {
            _grabButtonPrompt.Destroy();
            _grabButtonPrompt = null;
        }
    }

    /// <summary>
    /// Checks run in order: a null edge, a trance, or a boogie step each refuse the grab. The
    /// grounded and interaction checks are skipped when those behaviours are missing.
    /// </summary>
    private bool CanGrab(Decibel_PushCartEdge pushCartEdge)
    {
        // if no edge, return false
        if(pushCartEdge == null)
        {
            return false;
        }

        // if in trance, return false
        if (inTrance)
        {
            return false;
        }

        // if boogieing, return false
        if (boogieing)
        {
            return false;
        }

        // if not grounded, return false
        if (_movement != null)
        {
            if (!_movement.IsGrounded())
                return false;
        }

        // if interacting, return false
        if (_interaction != null)
        {
            if (_interaction.interacting)
                return false;
        }

        // otherwise, return true
        return true;
    }

    public void StartGrab(Decibel_PushCartEdge pushCartEdge)
    {
        // Leftover sources from an earlier grab are destroyed before new ones are made.
        ClearPushCartSources();

        _currentPushCartEdge = pushCartEdge;

        if (_movement != null)
        {
            // Snapping to ground stays off while holding, and StopGrab turns it back on.
            _movement.customCharacterController.DisableSnapToGround();

            _pushCartMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.PushPull, MovementSource.MotionType.Override, "PushPull Cart");
            _movement.movementGroup.AddMovementSource(_pushCartMovementSource);

            // The actor is turned to the edge's yaw; AlignToPushCart also turns input yaw to match
            // it each frame.
            float rotation = pushCartEdge.transform.eulerAngles.y;
            _pushCartRotationSource = new RotationSource(rotation, RotationPriorityLevel.PushPull, "PushPull Cart", 14);
            _movement.yawRotationGroup.AddRotationSource(_pushCartRotationSource);
        }

        grabEvent.Invoke();
    }

    /// <summary>
    /// May be called with nothing held: it then re-enables snapping, clears no edge and still
    /// invokes releaseEvent.
    /// </summary>
    public void StopGrab()
    {
        if(_movement != null)
        {
            _movement.customCharacterController.EnableSnapToGround();
        }

        if(_currentPushCartEdge != null)
        {
            _currentPushCartEdge.StopPushingAndPulling();
            _currentPushCartEdge = null;
        }

        ClearPushCartSources();

        releaseEvent.Invoke();
    }

    private void AlignToPushCart()
    {
        _movement.AlignInputYaw(_pushCartRotationSource.rotation);
        Vector2 closest = new Vector2(_currentPushCartEdge.transform.position.x, _currentPushCartEdge.transform.position.z);
        // Only x and z are snapped onto the edge position; the actor keeps its own height.
        actor.transform.position = new Vector3(closest.x, actor.transform.position.y, closest.y);
    }

    private void CheckPush()
    {
        // Push and pull flags are cleared every frame, so the cart moves only on frames where
        // input qualifies.
        _currentPushCartEdge.StopPushingAndPulling();

        if(_input != null)
        {
            // Stick input must exceed 0.25 in magnitude, and CanPush must allow it.
            if(_input.inputSystem_Character.moveAxis.axis.magnitude > 0.25f && CanPush())
            {
                Vector2 inputForward = _yawRotator.TransformDirection(new Vector3(_input.inputSystem_Character.moveAxis.x, 0, _input.inputSystem_Character.moveAxis.y)).XZ();
                Vector2 cartForward = _currentPushCartEdge.transform.forward.XZ();

                // The angle is measured between the camera-relative input direction and the cart's
                // forward on the ground plane. Input along the forward gives 0 degrees and pushes;
                // opposite input gives 180 and pulls. Sideways input at 90 degrees, or anywhere
                // from 45 to 135, does neither.
                float angle = Vector3.Angle(inputForward, cartForward);
                if (angle < 45)
                {
                    _currentPushCartEdge.StartPushing();
                }
                else if(angle > 135)
                {
                    _currentPushCartEdge.StartPulling();
                }
            }
        }

    }

    public bool CanPush()
    {
        // if just started grabbing, return false
        if (_timeSinceGrab < 0.25f)
        {
            return false;
        }
        // if in trance, return false
        if (inTrance)
        {
            return false;
        }

        // otherwise, return true
        return true;
    }

    private void ClearPushCartSources()
    {
        if (_pushCartMovementSource != null)
        {
            _pushCartMovementSource.Destroy();
            _pushCartMovementSource = null;
        }

        if (_pushCartRotationSource != null)
        {
            _pushCartRotationSource.Destroy();
            _pushCartRotationSource = null;
        }
    }

    /// <summary>
    /// Tiles are rejected during a centering phase, and a tile already in the queue is not added
    /// twice. A new tile starts a routine only when none is running; otherwise it waits in the
    /// queue.
    /// </summary>
    public void AddToBoogieTileQueue(Decibel_BoogieTile boogieTile)
    {
        if(!_canAcceptNewBoogieTiles)
            return;

        if (_boogieTileQueue.Contains(boogieTile))
            return;

        _boogieTileQueue.Add(boogieTile);

        if(_currentBoogieRoutine == null)
        {
            //Start the routine
            StartBoogieing(boogieTile);
        }
    }

    /// <summary>
    /// Any running step is replaced. enterTranceEvent fires for every step, so the animation picks
    /// a new dance each tile.
    /// </summary>
    private void StartBoogieing(Decibel_BoogieTile boogieTile)
    {
        if (_currentBoogieRoutine != null)
        {
            StopCoroutine(_currentBoogieRoutine);
            _currentBoogieRoutine = null;
        }

        _currentBoogieRoutine = BoogieRoutine(boogieTile);
        StartCoroutine(_currentBoogieRoutine);

        enterTranceEvent.Invoke();
    }

    /// <summary>
    /// Ends the whole sequence: it empties the queue, destroys the step's sources, stops the
    /// routine, signals exit and reopens the queue.
    /// </summary>
    public void StopBoogieing()
    {
        _boogieTileQueue.Clear();

        if (_boogieMovementSource != null)
        {
            _boogieMovementSource.Destroy();
            _boogieRotationSource.Destroy();
            _boogieMovementSource = null;
            _boogieRotationSource = null;
        }

        if (_currentBoogieRoutine != null)
        {
            StopCoroutine(_currentBoogieRoutine);
            _currentBoogieRoutine = null;
        }

        exitTranceEvent.Invoke();
        _canAcceptNewBoogieTiles = true;
    }

    private IEnumerator BoogieRoutine(Decibel_BoogieTile boogieTile)
    {
        _canAcceptNewBoogieTiles = false;
        float centerSpeed = 6f;

        // The direction is normalised by hand; at zero distance it stays zero, so the centering
        // move is still.
        Vector2 directionToTile = (boogieTile.transform.position - actor.transform.position).XZ();
        float distanceToTile = directionToTile.magnitude;
        if (distanceToTile != 0)
            directionToTile /= distanceToTile;

        float newYawRotation = directionToTile.AngleInDegrees();
        // Within 0.05 units the direction is unreliable, so the actor takes the tile's own yaw
        // instead.
        if(distanceToTile < 0.05f)
        {
            newYawRotation = boogieTile.transform.eulerAngles.y;
        }

        MovementSource boogieMovementSource = _boogieMovementSource = new MovementSource(new Vector3(directionToTile.x, 0f, directionToTile.y) * centerSpeed, null, MovementPriorityLevel.Boogieing, MovementSource.MotionType.Override, "Boogie Tile");
        RotationSource boogieRotationSource = _boogieRotationSource = new RotationSource(newYawRotation, RotationPriorityLevel.Boogieing, "Boogie Tile", 10f);

        Actor_Movement movement = actor.GetBehaviour<Actor_Movement>();
        if (movement != null)
        {
            movement.movementGroup.AddMovementSource(boogieMovementSource);
            movement.yawRotationGroup.AddRotationSource(boogieRotationSource);
        }

        // centering
        float timer = 0;
        while(timer < 1f)
        {
            // The timer grows by speed over distance each frame, so centering lasts distance / 6
            // seconds: 1.5 units takes 0.25 s. At zero distance the division gives infinity or
            // NaN, and either ends the loop after one frame.
            timer += ((Time.deltaTime / distanceToTile) * centerSpeed);
            yield return 0;
        }

        // From here on, tiles stepped on are queued behind this one.
        _canAcceptNewBoogieTiles = true;
        
        float moveSpeed = 3f;
        float moveDistance = 2f;

        boogieMovementSource.movement = boogieTile.transform.forward * moveSpeed;
        boogieRotationSource.rotation = boogieTile.transform.eulerAngles.y;

        // boogieing
        timer = 0;
        while(timer < 1f)
        {
            // Moving at 3 units per second for 2/3 s covers the 2-unit move distance along the
            // tile's forward.
            timer += ((Time.deltaTime / moveDistance) * moveSpeed);
            yield return 0;
        }

        boogieMovementSource.Destroy();
        boogieRotationSource.Destroy();
        _boogieMovementSource = null;
        _boogieRotationSource = null;

        // Only this tile is removed, so any queued tile is now at index 0.
        _boogieTileQueue.Remove(boogieTile);

        if(_boogieTileQueue.Count > 0)
        {
            StartBoogieing(_boogieTileQueue[0]);
        }
        else
        {
            // StopBoogieing also invokes exitTranceEvent and reopens the queue.
            StopBoogieing();
        }
    }

    public void StartTeleport()
    {
        // This shares the inTrance gate with StartTrance, so neither starts while the other runs.
        if (!inTrance)
        {
            enterTranceEvent.Invoke();
            inTrance = true;

            StopGrab();

            // Stop any other routines
            if (_currentTeleportRoutine != null)
            {
                StopCoroutine(_currentTeleportRoutine);
                _currentTeleportRoutine = null;
            }

            //Then start this one
            _currentTeleportRoutine = TeleportRoutine();
            StartCoroutine(_currentTeleportRoutine);
        }
    }

    public void StopTeleport()
    {
        exitTranceEvent.Invoke();
        inTrance = false;

        //Stop this one
        if (_currentTeleportRoutine != null)
        {
            StopCoroutine(_currentTeleportRoutine);
            _currentTeleportRoutine = null;
        }
    }

    private IEnumerator TeleportRoutine()
    {
        // These sources are held only in locals and are destroyed when the routine's 0.5-second
        // hold ends.
        MovementSource tranceMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.DanceTrance, MovementSource.MotionType.Override, "Trance Tile");
        RotationSource tranceRotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.DanceTrance, "Trance Tile", 10);

        Actor_Movement movement = actor.GetBehaviour<Actor_Movement>();
        if (movement != null)
        {
            movement.movementGroup.AddMovementSource(tranceMovementSource);
            movement.yawRotationGroup.AddRotationSource(tranceRotationSource);
        }

        yield return new WaitForSeconds(0.5f);

        tranceMovementSource.Destroy();
        tranceRotationSource.Destroy();

        StopTeleport();
    }

    // Global event stuff
    private void StartDecibelRoom(GameEventInfo info)
    {
        // Set on start and cleared on complete or quit.
        inDecibelRoom = true;
    }

    private void CompleteDecibelRoom(GameEventInfo info)
    {
        inDecibelRoom = false;
    }

    private void QuitDecibelRoom(GameEventInfo info)
    {
        inDecibelRoom = false;
    }
}
