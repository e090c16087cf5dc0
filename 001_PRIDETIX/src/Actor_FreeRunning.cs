/*
 * Attaches the actor to free-running elements on the "FreeRunning" physics layer, moves it between
 * them and lets it drop back to normal movement. Each Update it either looks for a nearby element
 * and starts a move when jump is pressed, or, while attached, checks in turn for a drop (dodge), a
 * jump to the element's jump point and a directional auto-move. Moves run as a coroutine that
 * registers movement, gravity-freeze and rotation sources with Actor_Movement, interpolates the
 * position, then sets onElement so FixedUpdate and LateUpdate pin the actor to the element.
 * currentElement, _currentMotionRoutine and the three sources are shared state;
 * CancelCurrentMotionRoutine destroys the sources. Teleports, tethering, death, mission fail or
 * quit and termination all detach through LeaveElement and clear the camera source and prompts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UltimateSurvival;

using PRIDETIX;
using PRIDETIX.Common.Utility;

/// <summary>
/// AssignActorReferences must run first: the update paths call _characterController, _movement and
/// _input without null checks, so this behaviour needs Actor_Movement and Actor_Input on the same
/// actor.
/// </summary>
public class Actor_FreeRunning : ActorBehaviour
{
	//======================================================================================================
	// VARIABLES:
	//======================================================================================================	
    /// <summary>
    /// Movement/Rotation events.
    /// </summary>
    public FreeRunElementEvent beginMoveToElementEvent { get; private set; } = new FreeRunElementEvent();
    /// <summary>
    /// Invoked once per move, either when a swing-pole move is 75% done or when any other move
    /// finishes.
    /// </summary>
    public FreeRunElementEvent arriveAtElementEvent { get; private set; } = new FreeRunElementEvent();
    /// <summary>
    /// Invoked by LeaveElement with the element being left, which is null if the actor was not on
    /// one.
    /// </summary>
    public FreeRunElementEvent leaveElementEvent { get; private set; } = new FreeRunElementEvent();
    /// <summary>
    /// Jump points are springboards for either climbing upwards or moving to opposite ends of a swing pole.
    /// </summary>
    public FreeRunElementEvent jumpOffElementEvent { get; private set; } = new FreeRunElementEvent();
	/// <summary>
	/// Invoked if we choose to drop off the given element.
	/// </summary>
    public FreeRunElementEvent dropEvent { get; private set; } = new FreeRunElementEvent();

    /// <summary>
    /// Private variables.
    /// </summary>
	[SerializeField]
	private Transform _checkPoint = null;
    /// <summary>
    /// Sphere radius around _checkPoint used by GatherHoverElement to find an element to start on.
    /// </summary>
    [SerializeField]
    private float _firstGrabRadius = 1.0f;
    /// <summary>
    /// Search radius for CheckAutoMove while on a wall point.
    /// </summary>
    [SerializeField]
    private float _wallPointGrabRadius = 1.0f;
    [SerializeField]
    private float _swingPoleGrabRadius = 1.0f;
    /// <summary>
    /// Search radius for CheckAutoMove while on a balance pole.
    /// </summary>
    [SerializeField]
    private float _balancePoleGrabRadius = 1.0f;
    [SerializeField]
    private AnimationCurve _firstGrabCurveVertical = null;
    /// <summary>
    /// Evaluated at the move's normalized time (0 to 1) and scaled by 5 units to lift the actor on
    /// an arc during moves that are not first grabs.
    /// </summary>
    [SerializeField]
    private AnimationCurve _moveGrabCurveVertical = null;

    /// <summary>
    /// Sibling behaviours fetched in AssignActorReferences; any that are missing are null and are
    /// skipped where the code checks them.
    /// </summary>
    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_LedgeGrab _ledgeGrab;
    private Actor_Wind _wind;
    private Actor_Camera2 _camera2;
    private Actor_Animation_Fighter _animation;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_Teleport _teleport;
    private Actor_Transformation _transformation;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Dodge _dodge;
    private Actor_Roar _roar;
    private Actor_Sniff _sniff;
    private Actor_Interaction _interaction;
    private Actor_Attack _attack;
    private Actor_MultiplayerTether _multiplayerTether;
    
    /// <summary>
    /// Created by MoveToElementRoutine, registered with the movement groups, and destroyed by
    /// CancelCurrentMotionRoutine. SnapToCurrentElement writes _rotationSource each physics step
    /// while attached.
    /// </summary>
    private MovementSource _movementSource;
    private GravityFreeze _gravityFreeze;
    private RotationSource _rotationSource;

    /// <summary>
    /// Non-null while a motion coroutine runs. CanBeginFreeRunning refuses to start while it is
    /// set, and MoveToElementRoutine clears it when it finishes.
    /// </summary>
    private IEnumerator _currentMotionRoutine;

    private CustomCharacterController _characterController;

	/// <summary>
	/// Animation event.
	/// </summary>
    [SerializeField]
    private AnimEvents_Actor _animEventsActor;

    /// <summary>
    /// Both timers count up by Time.deltaTime and stop at 10 seconds. Whichever one is not counting
    /// is held at 0.
    /// </summary>
    private float _timeSinceOnElement = 0f;
    private float _timeOnElement = 0f;

    /// <summary>
    /// Prompts created on demand and destroyed whenever they should not show, so null means no
    /// prompt is on screen.
    /// </summary>
    private ButtonPrompt _beginButtonPrompt;
    private ButtonPrompt _jumpOffButtonPrompt;

    /// <summary>
    /// Rebuilt by GatherHoverElement on each Update while not free running; null means nothing is
    /// in reach.
    /// </summary>
    private FreeRunElement _hoverElement;
	/// <summary>
	/// Element the actor last left by jump or auto-move. It blocks jumping straight back to it and
	/// supplies the snap target during a swing-pole wait. It is cleared on every Update while not
	/// free running.
	/// </summary>
	private FreeRunElement _elementJumpedOffOf;
	/// <summary>
	/// Set from outside through SetJumpOnElementFromZone. While non-null it replaces the sphere
	/// search.
	/// </summary>
	private FreeRunElement _jumpOnElementFromZone;

    /// <summary>
    /// True while MoveToElementRoutine waits for the swing-pole launch animation event.
    /// </summary>
    private bool _waitingForSwingPoleLaunch = false;
    /// <summary>
    /// Example: the anim event sets the timer to 0.1, so this reads true for about 0.1 seconds of
    /// Update time, until UpdateTimers counts it past zero toward -1.
    /// </summary>
    private bool _swingPoleLaunched { get { return _swingPoleLaunchTimer > 0.0f; } }
    private float _swingPoleLaunchTimer;

    /// <summary>
    /// Free-running camera. It is created on the first grab and either transitioned out or
    /// destroyed when the actor detaches.
    /// </summary>
    private CameraSource _cameraSource;

    //======================================================================================================
    // PROPERTIES:
    //======================================================================================================	
    public bool onElement { get; private set; }
    /// <summary>
    /// Assigned before the move coroutine starts, so freeRunning is already true during travel
    /// while onElement is still false.
    /// </summary>
    public FreeRunElement currentElement { get; private set; }
    /// <summary>
    /// Camera yaw in degrees, taken from the element and eased toward it during moves.
    /// </summary>
    public float currentCameraRotation { get; private set; }

    public bool freeRunning { get { return (currentElement != null); } }

    //======================================================================================================
    // MONOBEHAVIOUR METHODS:
	//======================================================================================================	

    public override void AssignActorReferences(Actor newActor)
    {
        // The base call must come first so GetBehaviour can resolve the sibling behaviours.
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _ledgeGrab = GetBehaviour<Actor_LedgeGrab>();
        _wind = GetBehaviour<Actor_Wind>();
        _camera2 = GetBehaviour<Actor_Camera2>();
        _animation = GetBehaviour<Actor_Animation_Fighter>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _roar = GetBehaviour<Actor_Roar>();
        _sniff = GetBehaviour<Actor_Sniff>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _attack = GetBehaviour<Actor_Attack>();
        _multiplayerTether = GetBehaviour<Actor_MultiplayerTether>();

		if (_teleport != null)
		{
            _teleport.teleportStartEvent.AddListener(TeleportReceived);
        }

        if (_movement != null)
        {
            // The controller is cached from Actor_Movement; collider and ground-snap toggling all
            // go through this reference.
            _characterController = _movement.customCharacterController;
        }

		if (_animEventsActor != null)
		{
			// The launch event only sets the timer, which releases a pending swing-pole wait in
			// MoveToElementRoutine.
			_animEventsActor.rathSwingPoleLaunchEvent.AddListener(RathSwingPoleLaunchReceived);
		}

        if (_teleport != null)
        {
            _teleport.teleportEndEvent.AddListener(TeleportReceived);
            _teleport.teleportStartEvent.AddListener(TeleportReceived);
        }

        if (_multiplayerTether != null)
        {
            // Tethering is handled like a teleport: the actor is detached immediately.
            _multiplayerTether.tetherEvent.AddListener(TeleportReceived);
        }

        if (_healthAndDeath != null)
        {
            _healthAndDeath.dieEvent.AddListener(DieReceived);
        }

        // These are static mission events, so the listeners are added once per
        // AssignActorReferences call.
        Missions.missionFailEvent.AddListener(MissionFailReceived);
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
    }

    /// <summary>
    /// Death detaches the actor the same way a teleport does.
    /// </summary>
    private void DieReceived(DamageInfo damageInfo)
    {
        TeleportReceived();
    }

    /// <summary>
    /// Restores ground snapping and colliders, reports a drop if attached, destroys the camera
    /// source without a transition, then detaches and clears both prompts.
    /// </summary>
    private void MissionFailReceived(MissionData missionData)
    {
        _characterController.EnableSnapToGround();
        _characterController.EnableColliders();

        if (currentElement != null)
        {
            dropEvent.Invoke(currentElement);
        }

        // Destroy removes the camera at once; DropOffElement and TerminateBehaviour use
        // TransitionOut instead.
        if(_cameraSource != null)
        {
            _cameraSource.Destroy();
            _cameraSource = null;
        }

        LeaveElement();
        CancelCurrentMotionRoutine();

        CleanBeginButtonPrompt();
        CleanJumpOffButtonPrompt();
    }

    private void MissionQuitReceived(MissionData missionData)
    {
        _characterController.EnableSnapToGround();
        _characterController.EnableColliders();

        if (currentElement != null)
        {
            dropEvent.Invoke(currentElement);
        }

        if (_cameraSource != null)
        {
            _cameraSource.Destroy();
            _cameraSource = null;
        }

        LeaveElement();
        CancelCurrentMotionRoutine();

        CleanBeginButtonPrompt();
        CleanJumpOffButtonPrompt();
    }

    /// <summary>
    /// Unlike the mission and teleport handlers, termination fades the camera out over 0.5 seconds
    /// instead of destroying it.
    /// </summary>
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
		
        _characterController.EnableSnapToGround();
		_characterController.EnableColliders();

        if (currentElement != null)
        {
            dropEvent.Invoke(currentElement);
        }

        LeaveElement();
        CancelCurrentMotionRoutine();

        if (_cameraSource != null)
        {
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f));
            _cameraSource = null;
        }

        CleanBeginButtonPrompt();
        CleanJumpOffButtonPrompt();
    }

    /// <summary>
    /// The actor is snapped before the camera is adjusted, so the camera follows the pinned
    /// position of this step.
    /// </summary>
    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        SnapToCurrentElement();

        if(freeRunning)
        {
            AdjustCamera();
        }
    }

    /// <summary>
    /// Snapping again after Update keeps the actor on the grab position even if something moved it
    /// earlier in the frame.
    /// </summary>
    public override void LateUpdateBehaviour()
    {
        base.LateUpdateBehaviour();

        SnapToCurrentElement();
    }

    /// <summary>
    /// While attached, the actor is pinned to the current element. During a swing-pole wait,
    /// onElement is false, so it is pinned to the pole it is leaving.
    /// </summary>
    private void SnapToCurrentElement()
    {
        if (onElement)
        {
            actor.transform.position = currentElement.GetGrabPosition();

            if (_animation != null)
            {
                _animation.SnapMesh();
            }

            // The ref flag from GetGrabRotation is thrown away here, so reverseElementRotation
            // only changes inside MoveToElementRoutine.
            bool reverseRotation = false;
            _rotationSource.rotation = currentElement.GetGrabRotation(actor, ref reverseRotation);
            currentCameraRotation = currentElement.GetCameraRotation(actor);
        }
        else if (_waitingForSwingPoleLaunch && _elementJumpedOffOf != null)
        {
            actor.transform.position = _elementJumpedOffOf.GetGrabPosition();

            if (_animation != null)
            {
                _animation.SnapMesh();
            }

            bool reverseRotation = false;
            _rotationSource.rotation = _elementJumpedOffOf.GetGrabRotation(actor, ref reverseRotation);
            currentCameraRotation = _elementJumpedOffOf.GetCameraRotation(actor);
        }

        // Keeps movement input aligned to the element's facing for the whole time currentElement
        // is set, including during travel.
        if (freeRunning && _rotationSource != null)
        {
            _movement.AlignInputYaw(_rotationSource.rotation);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Timers are updated before any check, so _timeOnElement already includes this frame.
        UpdateTimers();

        if (freeRunning)
        {
            // Runs every frame while free running, travel included, so colliders stay off until
            // LeaveElement turns them back on.
            FreezeMovement();            

            CleanBeginButtonPrompt();

            // There is a 0.15-second grace period after each arrival, because _timeOnElement
            // resets to 0 then. Until it passes, no input is read and the jump prompt is hidden.
            if (_timeOnElement > 0.15f)
            {
                // Priority order: dodge drops first, then jump, and only after both fail is
                // directional auto-move tried.
                if (!CheckDropOffElement())
                {
                    if (!CheckJumpToElement())
                    {
                        // Auto-move applies only to wall points and balance poles; swing poles and
                        // landing points can only be left by jump or drop.
                        if (currentElement is FreeRun_WallPoint || currentElement is FreeRun_BalancePole)
                        {
                            CheckAutoMove();
                        }
                    }
                }
            }
            else
            {
                CleanJumpOffButtonPrompt();
            }
        }
        else
        {
            CleanJumpOffButtonPrompt();
            // Clearing this lets an element that was jumped off be chosen again on a later run.
            _elementJumpedOffOf = null;

            if (CanBeginFreeRunning())
            {
                GatherHoverElement();

                if (_hoverElement == null)
                {
                    CleanBeginButtonPrompt();
                }
                else
                {
                    UpdateBeginButtonPrompt();
                    CheckBeginFreeRun();
                }
            }
            else
            {
                CleanBeginButtonPrompt();
            }
        }
    }

    /// <summary>
    /// Each fixed step, eases the camera toward a spot 10 units back along the current yaw and 4
    /// units up, pitched down 10 degrees. With a 0.02-second fixed step, the factor is 0.2, so it
    /// closes about a fifth of the gap per step.
    /// </summary>
    private void AdjustCamera()
    {
        if (_cameraSource != null)
        {
            float camDistance = 10.0f;
            Vector3 targetCameraPosition = Vector3.back * camDistance;
            targetCameraPosition = ExtraMath.RotatePointAroundAxis(targetCameraPosition, currentCameraRotation, Vector3.up);
            targetCameraPosition.y += 4.0f;

            _cameraSource.position = Vector3.Lerp(_cameraSource.position, actor.transform.position + targetCameraPosition, Time.fixedDeltaTime * 10.0f);
            _cameraSource.rotation = Quaternion.Slerp(_cameraSource.rotation, Quaternion.Euler(10.0f, currentCameraRotation, 0.0f), Time.fixedDeltaTime * 10.0f);
        }
    }

    /// <summary>
    /// The swing-pole timer always runs down toward -1, whatever the attachment state.
    /// </summary>
    private void UpdateTimers()
    {
        if(onElement)
        {
            _timeOnElement = Mathf.MoveTowards(_timeOnElement, 10.0f, Time.deltaTime);
            _timeSinceOnElement = 0.0f;
        }
        else
        {
            _timeOnElement = 0.0f;
            _timeSinceOnElement = Mathf.MoveTowards(_timeSinceOnElement, 10.0f, Time.deltaTime);
        }

        _swingPoleLaunchTimer = Mathf.MoveTowards(_swingPoleLaunchTimer, -1.0f, Time.deltaTime);
    }

    /// <summary>
    /// Ground snapping, colliders and falling are all turned off so the scripted position is not
    /// fought; LeaveElement turns them back on.
    /// </summary>
    private void FreezeMovement()
    {
        _characterController.DisableSnapToGround();
        _characterController.DisableColliders();

        if(_movement != null)
        {
            _movement.customCharacterController.SetFallSpeed(0.0f);
        }
    }   

    /// <summary>
    /// Only called with a hover element present and no motion routine running. A jump press makes
    /// the hover element current and starts a first-grab move. Returns whether that happened.
    /// </summary>
    private bool CheckBeginFreeRun()
    {
        if(_input.inputSystem_Character.jump.onDown)
        {
			if(_beginButtonPrompt != null)
			{
				_beginButtonPrompt.ButtonPressed();
			}

            // Normally null here, because this runs only when not free running; any leftover
            // element is released before it is replaced.
            if (currentElement != null)
            {
                currentElement.Leave();
            }

            currentElement = _hoverElement;

            StartMovingToElement(true, false);

            // The camera source is created only once per run and starts 7 units behind the actor
            // along the last stored yaw. Later grabs within the same run reuse it.
            if(_cameraSource == null)
            {
                _cameraSource = new CameraSource(CameraPriorityLevel.FreeRunning, Vector3.zero, Quaternion.identity, 60.0f, 0.0f, true, "FreeRunning");         
                _cameraSource.raycastBufferDistance = 0.75f;

                Vector3 posOffset = currentCameraRotation.AngleToVector3Direction();
                float straightDistance = 7.0f;

                _cameraSource.position = actor.transform.position - (posOffset * straightDistance);
                _cameraSource.rotation = Quaternion.Euler(0.0f, currentCameraRotation, 0.0f);
                _cameraSource.TransitionIn(0.5f, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f));

                if(_camera2 != null)
                {
                    _camera2.AddCameraSource(_cameraSource);
                }
            }
			
			return true;
		}        

        return false;
    }

    /// <summary>
    /// A dodge press while attached detaches through DropOffElement.
    /// </summary>
    private bool CheckDropOffElement()
    {
        if(_input.inputSystem_Character.dodge.onDown)
        {
			DropOffElement();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the element's jump point, or the reverse jump point on a swing pole when
    /// reverseElementRotation is false. It shows the prompt only if that point exists, is not the
    /// element just left and is unoccupied, and starts a move on a jump press.
    /// </summary>
    private bool CheckJumpToElement()
    {
        FreeRunElement jumpPoint = currentElement.jumpPoint;

        if(currentElement is FreeRun_SwingPole && !reverseElementRotation)
        {
            jumpPoint = (currentElement as FreeRun_SwingPole).reverseJumpPoint;
        }

        if(jumpPoint != null && jumpPoint != _elementJumpedOffOf && !jumpPoint.occupied)
        {
			UpdateJumpOffButtonPrompt();

			if(_input.inputSystem_Character.jump.onDown)
            {
				if(_jumpOffButtonPrompt != null)
				{
					_jumpOffButtonPrompt.ButtonPressed();
				}

                if (currentElement != null)
                {
                    currentElement.Leave();
                }

                _elementJumpedOffOf = currentElement;
                currentElement = jumpPoint;

                // Leaving a swing pole makes the move wait for the launch animation event before
                // travelling.
                StartMovingToElement(false, _elementJumpedOffOf is FreeRun_SwingPole);

                return true;
            }
        }
        else
        {
            CleanJumpOffButtonPrompt();
        }

        return false;
    }

    /// <summary>
    /// Moves to the best neighbouring element in the stick direction. Returns false without
    /// searching during a swing-pole wait or when the stick magnitude is 0.2 or less.
    /// </summary>
    private bool CheckAutoMove()
    {
        if(_waitingForSwingPoleLaunch)
        {
            return false;
        }

        if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.2f)
        {
            Vector3 inputDirection = new Vector3();
            float checkRadius = 0.0f;

            if (currentElement is FreeRun_WallPoint)
            {
                // On wall points, the stick maps to the vertical plane (x, y); on balance poles,
                // it maps to the ground plane (x, z).
                inputDirection = new Vector3(_input.inputSystem_Character.moveAxis.axis.x, _input.inputSystem_Character.moveAxis.axis.y, 0.0f);
                checkRadius = _wallPointGrabRadius;
            }
            else if (currentElement is FreeRun_BalancePole)
            {
                inputDirection = new Vector3(_input.inputSystem_Character.moveAxis.axis.x, 0.0f, _input.inputSystem_Character.moveAxis.axis.y);
                checkRadius = _balancePoleGrabRadius;
            }

            inputDirection = inputDirection.normalized;

            if(_camera2 != null)
            {
                // Rotating by the camera yaw makes "up" on the stick mean away from the camera.
                inputDirection = _camera2.yawRotator.TransformDirection(inputDirection);
            }
           
            Collider[] colliders = Physics.OverlapSphere(_checkPoint.position, checkRadius, 1 << LayerMask.NameToLayer("FreeRunning"));

            FreeRunElement closestElement = null;
            float closestScore = -1.0f;
            float winningAngle = 80.0f;

            foreach (Collider col in colliders)
            {
                FreeRunElement freeRunElement = col.GetComponent<FreeRunElement>();

                if (freeRunElement != null && freeRunElement != currentElement)
                {
                    // Only elements of the same concrete type, or landing points, count as
                    // neighbours, so a wall point never auto-moves onto a balance pole.
                    if (freeRunElement.GetType() == currentElement.GetType() || freeRunElement is FreeRun_LandingPoint)
                    {
                        if (!freeRunElement.occupied)
                        {
                            // The line of sight is tested between points one unit behind each
                            // element's facing. A blocking "Ground" collider rules the candidate
                            // out, except for landing points.
                            Vector3 currentPointPos = currentElement.transform.position - currentElement.transform.forward;
                            Vector3 otherPointPos = freeRunElement.transform.position - freeRunElement.transform.forward;
							
																
							if(Physics.Linecast(currentPointPos, otherPointPos, 1 << LayerMask.NameToLayer("Ground")) == false || freeRunElement is FreeRun_LandingPoint)
                            {

								// The angle is measured between the input direction and the
								// straight line between the element origins, while the distance is
								// measured from one unit above the current element.
								float desiredAngle = Mathf.Abs(Vector3.Angle(inputDirection, (freeRunElement.transform.position - currentElement.transform.position).normalized));
								float distance = Vector3.Distance(currentElement.transform.position + Vector3.up, freeRunElement.transform.position);

								float score = 0.0f;
								// Nearer elements and elements better aligned with the input each
								// add a term clamped to 0..1, so the score ranges from 0 to 2.
								score += Mathf.Clamp01(distance.Map(0.0f, 10.0f, 1.0f, 0.0f));
								score += Mathf.Clamp01(desiredAngle.Map(0.0f, 180.0f, 1.0f, 0.0f));

								// The 80-degree gate applies whatever the score: a candidate 90
								// degrees off the input is never picked, even if it is the
								// closest.
								if (score > closestScore && desiredAngle < winningAngle)
								{
									closestScore = score;
									closestElement = freeRunElement;
								}
							}
                        }
                    }
                }
            }

            if (closestElement != null)
            {
                if(currentElement != null)
                {
                    currentElement.Leave();
                }                

                _elementJumpedOffOf = currentElement;
                currentElement = closestElement;

                StartMovingToElement(false, false);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates the begin prompt the first time an element is hovered, then only moves it to the
    /// hover element's position each frame.
    /// </summary>
    private void UpdateBeginButtonPrompt()
    {
        if(_buttonPrompt != null)
        {
            Vector3 promptPosition = _hoverElement.transform.position;

            if(_beginButtonPrompt == null)
            {
                _beginButtonPrompt = new ButtonPrompt("Start Free Running", ButtonPromptPriorityLevel.FreeRunning, "Character.Jump", promptPosition, false, false);
                _buttonPrompt.AddButtonPrompt(_beginButtonPrompt);
            }
            else
            {
                _beginButtonPrompt.UpdatePosition(promptPosition);
            }
        }
    }
    
    private void CleanBeginButtonPrompt()
    {
        if (_beginButtonPrompt != null)
        {
            _beginButtonPrompt.Destroy();
            _beginButtonPrompt = null;
        }
    }

    /// <summary>
    /// Uses the same jump-point choice as CheckJumpToElement, which calls this only after
    /// confirming that point is non-null.
    /// </summary>
    private void UpdateJumpOffButtonPrompt()
    {
        if (_buttonPrompt != null)
        {
            FreeRunElement promptJumpPoint = currentElement.jumpPoint;

            if (currentElement is FreeRun_SwingPole && !reverseElementRotation)
            {
                promptJumpPoint = (currentElement as FreeRun_SwingPole).reverseJumpPoint;
            }

            Vector3 promptPosition = promptJumpPoint.transform.position;

            if (_jumpOffButtonPrompt == null)
            {
                _jumpOffButtonPrompt = new ButtonPrompt("Jump Off Free Running", ButtonPromptPriorityLevel.FreeRunning, "Character.Jump", promptPosition, false, false);
                _buttonPrompt.AddButtonPrompt(_jumpOffButtonPrompt);
            }
            else
            {
                _jumpOffButtonPrompt.UpdatePosition(promptPosition);
            }
        }
    }

    private void CleanJumpOffButtonPrompt()
    {
        if (_jumpOffButtonPrompt != null)
        {
            _jumpOffButtonPrompt.Destroy();
            _jumpOffButtonPrompt = null;
        }
    }

    private Dictionary<Vector3, string> _handleText = new Dictionary<Vector3, string>();

    /// <summary>
    /// Sets _hoverElement to the zone element if one is set. Otherwise it picks the nearest
    /// candidate in the sphere that is not a landing point, not marked disallowJumpOn and not
    /// occupied, or null if none qualifies.
    /// </summary>
    private void GatherHoverElement()
    {
        _hoverElement = null;

		if(_jumpOnElementFromZone != null)
		{
			_hoverElement = _jumpOnElementFromZone;
			return;
		}

        List<Collider> colliders = new List<Collider>(Physics.OverlapSphere(_checkPoint.position, _firstGrabRadius, 1 << LayerMask.NameToLayer("FreeRunning")));

        if(colliders.Count > 0)
        {
            // The sort is by distance to the actor, not to _checkPoint, so the first qualifying
            // collider wins even if another is closer to the check point.
            colliders.Sort((Collider x, Collider y) => Vector3.Distance(x.transform.position, actor.transform.position).CompareTo(Vector3.Distance(y.transform.position, actor.transform.position)));

            foreach (Collider col in colliders)
            {
                FreeRunElement freeRunElement = col.GetComponent<FreeRunElement>();

                if (freeRunElement != null)
                {
                    if (!(freeRunElement is FreeRun_LandingPoint) && !freeRunElement.disallowJumpOn && !freeRunElement.occupied)
                    {
                        _hoverElement = freeRunElement;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Blocks starting while a motion routine runs or while any present sibling behaviour is
    /// grabbing, in a wheel, in a conversation, dead, downed, dodging, teleporting, roaring,
    /// sniffing, digging, interacting or attacking. Missing behaviours never block.
    /// </summary>
    private bool CanBeginFreeRunning()
    {
        if (_currentMotionRoutine != null)
        {
            return false;
        }

        if(_ledgeGrab != null && _ledgeGrab.grabbing)
        {
            return false;
        }

        if(_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }

        if(_conversation != null && _conversation.gameplayStopped)
        {
            return false;
        }

        if(_healthAndDeath != null && _healthAndDeath.dead)
        {
            return false;
        }

        if(_deathReset != null && _deathReset.downed)
        {
            return false;
        }

        if (_dodge != null && _dodge.dodging)
        {
            return false;
        }

        if(_teleport != null && _teleport.teleporting)
        {
            return false;
        }

        if(_roar != null && _roar.roaring)
        {
            return false;
        }

        if(_sniff != null)
        {
            if(_sniff.sniffAnimationPlaying || _sniff.digging)
            {
                return false;
            }
        }

        if(_interaction != null && _interaction.interacting)
        {
            return false;
        }

        if(_attack != null && _attack.attacking)
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// The element stays in force until replaced; pass null to go back to the sphere search.
	/// </summary>
	public void SetJumpOnElementFromZone (FreeRunElement freeRunElement) 
	{
		_jumpOnElementFromZone = freeRunElement;
	}

    private void RathSwingPoleLaunchReceived()
    {
        _swingPoleLaunchTimer = 0.1f;
    }

    //======================================================================================================
    // MOTION-RELATED METHODS:
    //======================================================================================================	

    /// <summary>
    /// Returns true if you are allowed to begin free running onto an element. Primarily checks for character state.
    /// </summary>
	private bool CanFreeRun()
	{
		// Abort if we are already moving around.
		if(_currentMotionRoutine != null)
		{
			return false;
		}

        if(_ledgeGrab != null)
        {
            if(_ledgeGrab.grabbing)
            {
                return false;
            }
        }

        if(currentElement != null)
        {
            // Abort if we haven't been on this element for long enough.
            if (_timeOnElement < 0.01f)
            {
                return false;
            }
        }

		return true;
	}

    /// <summary>
    /// Travels to currentElement, optionally waiting first for the swing-pole launch. It then marks
    /// the element as arrived and occupied, and detaches at once on a landing point.
    /// </summary>
    private IEnumerator MoveToElementRoutine(bool firstGrab, bool waitForSwingPoleLaunch)
    {
        // Clearing onElement stops SnapToCurrentElement from pinning the actor so the lerp below
        // can move it.
        onElement = false;

        if(waitForSwingPoleLaunch)
        {
            // Create our custom movement/rotation sources.
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.FreeRunning, MovementSource.MotionType.Override, "Free Running");
            _gravityFreeze = new GravityFreeze("Free Running");
            // These temporary sources hold the old pole's rotation and freeze gravity while
            // SnapToCurrentElement pins the position to _elementJumpedOffOf.
            _rotationSource = new RotationSource(_elementJumpedOffOf.GetGrabRotation(actor, ref reverseElementRotation), RotationPriorityLevel.FreeRunning, "Free Running", 10.0f);
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);

            _waitingForSwingPoleLaunch = true;
            // Waits until the launch animation event sets the timer; nothing else ends this wait
            // except cancelling the coroutine.
            yield return new WaitUntil(() => _swingPoleLaunched);
            _waitingForSwingPoleLaunch = false;

            if(_movementSource != null)
            {
                _movementSource.Destroy();
                _movementSource = null;
            }

            if(_gravityFreeze != null)
            {
                _gravityFreeze.Destroy();
                _gravityFreeze = null;
            }

            if(_rotationSource != null)
            {
                _rotationSource.Destroy();
                _rotationSource = null;
            }        
        }

        float startingCameraRotation = currentCameraRotation;
        float targetCameraRotation = startingCameraRotation;

		// A landing-point target fires jumpOffElementEvent with the target. Other non-first moves
		// fire beginMoveToElementEvent with the element being left.
		if(currentElement is FreeRun_LandingPoint)
		{
            jumpOffElementEvent.Invoke(currentElement);
		}
        else if(!firstGrab)
        {
            beginMoveToElementEvent.Invoke(_elementJumpedOffOf);
        }

        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.FreeRunning, MovementSource.MotionType.Override, "Free Running");
        _gravityFreeze = new GravityFreeze("Free Running");
        _rotationSource = new RotationSource(currentElement.GetGrabRotation(actor, ref reverseElementRotation), RotationPriorityLevel.FreeRunning, "Free Running", 10.0f);
        _movement.movementGroup.AddMovementSource(_movementSource);
        _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);

        Vector3 startPosition = actor.transform.position;
        Vector3 endPosition = currentElement.GetGrabPosition();

        // Moves take 0.4 seconds. A first grab takes distance / 20, for example 6 units gives 0.3
        // seconds, or 0.21 seconds onto a swing pole. At zero distance the division gives
        // infinity, so the loop runs once and lands on the end position.
        float snapTime = 0.4f;    
        
        if(firstGrab)
        {
            snapTime = Vector3.Distance(startPosition, endPosition) / 20.0f;

            if(currentElement is FreeRun_SwingPole)
            {
                snapTime *= 0.7f;
            }
        }

        bool swingPoleArriveHacked = false;

        float timer = 0.0f;
        while(timer < 1.0f)
        {
            // The target is read again each step so the actor follows an element that moves during
            // travel.
            endPosition = currentElement.GetGrabPosition();

            // For landing points, the camera keeps its starting yaw.
            if(!(currentElement is FreeRun_LandingPoint))
            {
                targetCameraRotation = currentElement.GetCameraRotation(actor);
            }            

            // The timer is normalized. Example: with a 0.02-second fixed step and a 0.4-second
            // snap time, the move takes 20 steps.
            timer += Time.fixedDeltaTime / snapTime;
            Vector3 newPosition = Vector3.Lerp(startPosition, endPosition, timer);

			if(firstGrab)
			{
				newPosition += Vector3.up * 0.0f;
			}
			else
			{
				newPosition += Vector3.up * _moveGrabCurveVertical.Evaluate(timer) * 5.0f;
			}
         
            currentCameraRotation = Mathf.LerpAngle(startingCameraRotation, targetCameraRotation, timer);

            actor.transform.position = newPosition;
            // This call also writes reverseElementRotation, which CheckJumpToElement later reads
            // to choose the swing pole's jump point.
            _rotationSource.rotation = currentElement.GetGrabRotation(actor, ref reverseElementRotation);

            // Arrive at swing poles early for animation purposes.
            if(timer > 0.75f && !swingPoleArriveHacked && currentElement is FreeRun_SwingPole)
            {
                swingPoleArriveHacked = true;
                arriveAtElementEvent.Invoke(currentElement);
            }

            // Stepping on WaitForFixedUpdate keeps the interpolation in step with physics and with
            // FixedUpdateBehaviour's snapping.
            yield return new WaitForFixedUpdate();
        }

        currentCameraRotation = targetCameraRotation;
        // Resetting the timer here starts the 0.15-second input grace period in UpdateBehaviour.
        _timeOnElement = 0.0f;
        _movementSource.movement = Vector3.zero;
        onElement = true;

        if(!swingPoleArriveHacked)
        {
            arriveAtElementEvent.Invoke(currentElement);
        }

        // Occupying the element makes other searches skip it as occupied until Leave is called.
        currentElement.Occupy(actor);

        // Landing points are only a destination; arriving on one detaches immediately.
        if(currentElement is FreeRun_LandingPoint)
        {
            DropOffElement();
        }

		// Clearing the reference lets CanBeginFreeRunning allow a new start.
		_currentMotionRoutine = null;
    }

    private IEnumerator LaunchRoutine(Vector3 goalPosition)
    {
        onElement = false;

        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.FreeRunning, MovementSource.MotionType.Override, "Free Running");
        _gravityFreeze = new GravityFreeze("Free Running");
        float rotation = actor.transform.eulerAngles.y;
        _rotationSource = new RotationSource(rotation, RotationPriorityLevel.FreeRunning, "Free Running", 10.0f);
        _movement.movementGroup.AddMovementSource(_movementSource);
        _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);

        Vector3 startPosition = actor.transform.position;

        float snapTime = 0.666f;

        float timer = 0.0f;
        while (timer < 1.0f)
        {
            if(_movement.customCharacterController.grounded)
            {
                break;
            }

            timer += Time.fixedDeltaTime / snapTime;

            Vector3 newPosition = Vector3.Lerp(startPosition, goalPosition, timer);
            newPosition += Vector3.up * _moveGrabCurveVertical.Evaluate(timer) * 5.0f;

            actor.transform.position = newPosition;

            yield return new WaitForFixedUpdate();
        }

        _movementSource.movement = Vector3.zero;
        _movement.customCharacterController.SetFallSpeed(-8.0f);

        LeaveElement();
    }

    private void StartMovingToElement(bool firstGrab, bool waitForSwingPoleLaunch)
    {
        // Cancelling first destroys any sources still registered, so two moves never register
        // sources at the same time.
        CancelCurrentMotionRoutine();

        _currentMotionRoutine = MoveToElementRoutine(firstGrab, waitForSwingPoleLaunch);
        StartCoroutine(_currentMotionRoutine);
    }

    private void StartLaunch(Vector3 goalPosition)
    {
        CancelCurrentMotionRoutine();

        if (_cameraSource != null)
        {
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f));
            _cameraSource = null;
        }

        _currentMotionRoutine = LaunchRoutine(goalPosition);
        StartCoroutine(_currentMotionRoutine);
    }

    /// <summary>
    /// Stops the running coroutine and destroys all three sources. When nothing is active, it does
    /// nothing.
    /// </summary>
    private void CancelCurrentMotionRoutine()
    {
        if (_currentMotionRoutine != null)
        {
            StopCoroutine(_currentMotionRoutine);
            _currentMotionRoutine = null;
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

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }

    /// <summary>
    /// Fades the camera out over 0.5 seconds, reports the drop with the current element (null if
    /// not attached), then detaches.
    /// </summary>
    public void DropOffElement()
    {
        if(_cameraSource != null)
        {
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f));
            _cameraSource = null;
        }

        dropEvent.Invoke(currentElement);

        LeaveElement();
    }

    /// <summary>
    /// Written by GetGrabRotation during moves, read to pick the swing pole's jump point, and reset
    /// to false by LeaveElement.
    /// </summary>
    [HideInInspector]
    public bool reverseElementRotation = false;

    /// <summary>
    /// Releases the element, restores the controller and removes the motion sources.
    /// leaveElementEvent is raised while currentElement is still set; the element is cleared only
    /// after that.
    /// </summary>
    private void LeaveElement()
    {
        if (currentElement != null)
        {
            currentElement.Leave();
        }

        onElement = false;

        _characterController.EnableSnapToGround();
        _characterController.EnableColliders();

        CancelCurrentMotionRoutine();
        leaveElementEvent.Invoke(currentElement);
        currentElement = null;
        reverseElementRotation = false;
        _timeOnElement = 0.0f;
    }

    /// <summary>
    /// Shared detach path for teleport start and end, tethering and death. It destroys the camera
    /// source outright rather than fading it.
    /// </summary>
    private void TeleportReceived()
    {
        _characterController.EnableSnapToGround();
        _characterController.EnableColliders();

        if (currentElement != null)
        {
            dropEvent.Invoke(currentElement);
        }

        LeaveElement();
        CancelCurrentMotionRoutine();

        if (_cameraSource != null)
        {
            _cameraSource.Destroy();
            _cameraSource = null;
        }

        CleanBeginButtonPrompt();
        CleanJumpOffButtonPrompt();
    }

    /// <summary>
    /// Draws the grab spheres around _checkPoint in the editor when the object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if(_checkPoint != null)
        {
            Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
            Gizmos.DrawWireSphere(_checkPoint.position, _firstGrabRadius);
            Gizmos.DrawWireSphere(_checkPoint.position, _wallPointGrabRadius);
            Gizmos.DrawWireSphere(_checkPoint.position, _swingPoleGrabRadius);
        }
    }
}
