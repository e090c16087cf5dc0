/*
 * Runs an actor's grapple ability: each frame while idle it picks the best grappling point, keeps
 * a button prompt over it and starts a grapple when the ability button is pressed. A coroutine
 * then fires a line from the hand and either zips the actor to the point or pulls the point's
 * parent enemy toward the actor, ending on arrival, on a distance-based timeout or when the point
 * disappears. The grapple adds its own movement, gravity-freeze and rotation sources to movement
 * groups, and CleanUp is the one place that destroys them. Mission quit or failure, death,
 * tethering and termination all end a running grapple through CancelGrapple.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_Grapple : ActorBehaviour
{
    /// <summary>
    /// Chilling is the idle, searching state and the only one in which UpdateBehaviour does any
    /// work. Targeting is set by CheckTarget. Grappling lasts from the press that starts the
    /// coroutine until it ends or is cancelled.
    /// </summary>
    public enum GrappleState
    {
        Chilling,
        Targeting,
        Grappling
    }
    
    
    
    /// <summary>
    /// Grappling points qualify only when their distance from one unit above the actor's position
    /// is strictly between _minDistance and _maxDistance. The same two values bound the distance
    /// term of the aim score.
    /// </summary>
    [SerializeField] private float _maxDistance;
    [SerializeField] private float _minDistance;
    /// <summary>
    /// Units per second for both the zip and the enemy pull. It also divides the starting distance
    /// to set the grapple timeout.
    /// </summary>
    [SerializeField] private float _speed;
    [SerializeField] private Transform _hand;
    [SerializeField] private LineRenderer _line;
    /// <summary>
    /// Evaluated on travel progress, from 0 at the start of a zip to 1 on arrival. It scales both
    /// the pull toward the point and the sideways bump.
    /// </summary>
    [SerializeField] private AnimationCurve _speedCurve;
    [SerializeField] private AnimationCurve _bumpOutCurve;
    /// <summary>
    /// Receives the smoothed aim pitch from AimCamera and FocusTarget as a local X rotation.
    /// </summary>
    [SerializeField] private Transform _aimPitchPivot;

    public GrappleState currentState { get; private set; }

    public GrapplingPoint currentGrapplingPoint { get; private set; }

    /// <summary>
    /// True from the moment GrappleRoutine is started until the routine clears its own field at the
    /// end, or until CancelGrapple stops it.
    /// </summary>
    public bool grappling
    {
        get { return _grappleRoutine != null; }
    }

    Actor_Input _input;
    Actor_Movement _movement;
    Actor_Attack _attack;
    Actor_Camera2 _camera2;
    Actor_TriggerObjects _triggerObjects;
    Actor_ButtonPrompt _buttonPrompt;
    Actor_Transformation _transformation;
    Actor_Conversation _conversation;
    Actor_HealthAndDeath _healthAndDeath;
    Actor_DeathReset _deathReset;
    Actor_Dodge _dodge;
    Actor_Teleport _teleport;
    Actor_Overload _overload;
    Actor_Interaction _interaction;
    Actor_MultiplayerTether _multiplayerTether;
    
    
    /// <summary>
    /// Looks up every sibling behaviour this component consults. A behaviour the actor lacks comes
    /// back null, and most uses here check for that before touching it. Mission quit and mission
    /// failure share one handler, because either should drop a grapple in progress.
    /// </summary>
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _attack = GetBehaviour<Actor_Attack>();
        _camera2 = GetBehaviour<Actor_Camera2>();
        _triggerObjects = GetBehaviour<Actor_TriggerObjects>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _overload = GetBehaviour<Actor_Overload>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _multiplayerTether = GetBehaviour<Actor_MultiplayerTether>();
       
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
        
        // Death and tether events are only subscribed when those behaviours exist on this actor.
        if(_healthAndDeath != null)
        {
            _healthAndDeath.dieEvent.AddListener(DieReceived);
        }
        
        if(_multiplayerTether != null)
        {
            _multiplayerTether.tetherEvent.AddListener(TetherReceived);
        }
    }

    void MissionQuitReceived(MissionData missionData)
    {
        CancelGrapple();
    }

    void DieReceived(DamageInfo damageInfo)
    {
        CancelGrapple();
    }

    void TetherReceived()
    {
        CancelGrapple();
    }

    /// <summary>
    /// shootGrappleEvent fires with the chosen point as the routine starts.
    /// grappleLatchOnAndPullEvent fires once the line has reached the point. grappleCompleteEvent
    /// fires when the routine finishes or a running grapple is cancelled. newGrappleTargetEvent
    /// fires when a different point becomes the target.
    /// </summary>
    public GrappleEvent shootGrappleEvent { get; private set; } = new GrappleEvent();
    public SecureEvent grappleLatchOnAndPullEvent { get; private set; } = new SecureEvent();
    public SecureEvent grappleCompleteEvent { get; private set; } = new SecureEvent();
    public GrappleEvent newGrappleTargetEvent { get; private set; } = new GrappleEvent();
    
    private MovementSource _grappleMovementSource;
    private GravityFreeze _grappleGravityFreeze;
    private RotationSource _grappleRotationSource;
    /// <summary>
    /// Holds the running coroutine so CancelGrapple can stop it. Its being non-null is what the
    /// grappling property reports.
    /// </summary>
    private IEnumerator _grappleRoutine;

    
    
    /// <summary>
    /// Holds the last point grappled. GetBestGrapplingPoint skips this point until more than 4
    /// seconds have passed, which stops the actor from immediately re-targeting the point it just
    /// reached.
    /// </summary>
    private GrapplingPoint _mostRecentGrapplingPoint;

    /// <summary>
    /// The enemy being pulled by a PullToMe grapple. CleanUp resets its hover fall-speed override
    /// before clearing it.
    /// </summary>
    private Actor _grapplingEnemy;
    private MovementSource _enemyGrappleMovementSource;
    private GravityFreeze _enemyGrappleGravityFreeze;
    private RotationSource _enemyGrappleRotationSource;

    private float _targetYaw;
    private float _targetPitch;
    private float _currentPitch;
    private float _pitchVelocity;

    private float _timeHolding;
    private bool _holdBreak;
    /// <summary>
    /// Latch for CheckSwitchTarget: the stick must come back near center before another sideways
    /// push can switch targets again.
    /// </summary>
    private bool _changeTargetReturnToCenter;

    /// <summary>
    /// Seconds since the last grapple started. It is reset to 0 in GrappleRoutine and capped at 100
    /// while idle, so it never grows without bound.
    /// </summary>
    private float _timeSinceGrapple;
    
    private ButtonPrompt _grappleButtonPrompt;

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        
        // While Grappling, the coroutine drives movement and the line, so target searching and
        // input checks are suspended.
        if(currentState == GrappleState.Chilling)
        {
            //search for a grappling point
            _timeSinceGrapple = Mathf.MoveTowards(_timeSinceGrapple, 100f, Time.deltaTime);
            
            // This runs before CheckGrapple, so a press acts on the target picked in this same
            // frame.
            GrapplingPoint newTarget = GetBestGrapplingPoint();

            // The event only fires for a new non-null target. Losing the target clears it
            // silently, and the prompt is removed by UpdateButtonPrompt.
            if (newTarget != null && newTarget != currentGrapplingPoint)
            {
                newGrappleTargetEvent.Invoke(newTarget);
            }
            
            currentGrapplingPoint = newTarget;
            
            UpdateButtonPrompt();
            
            CheckGrapple();

            // Tracks the camera's current local pitch while idle, so any later aiming starts from
            // where the camera already points.
            _targetPitch = _camera2.camera.transform.localEulerAngles.x;
        }
    }
    
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        CancelGrapple();
    }

    /// <summary>
    /// Reacts to the ability button being held, unlike CheckGrapple's single-press check. It first
    /// clears earlier sources, then adds a zero override movement and a gravity freeze that hold
    /// the actor in place, plus a yaw rotation source. The yaw source faces the current point if
    /// there is one, otherwise the camera's yaw.
    /// </summary>
    void CheckTarget()
    {
        if (_input != null)
        {
            if (_input.inputSystem_Character.alienAbility1.down)
            {
                CleanUp();

                _grappleMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Grapple, MovementSource.MotionType.Override, "Grapple Target");
                _grappleGravityFreeze = new GravityFreeze("Grapple Target");
                
                float newYaw = _camera2.yawRotator.eulerAngles.y;

                if (currentGrapplingPoint != null)
                {
                    newYaw = ((currentGrapplingPoint.transform.position - _camera2.yawRotator.transform.position).XZ()).AngleInDegrees();
                    
                    newGrappleTargetEvent.Invoke(currentGrapplingPoint);
                }
                
                _grappleRotationSource = new RotationSource(newYaw, RotationPriorityLevel.Grapple, "Grapple Target",
                    10f);

                _movement.movementGroup.AddMovementSource(_grappleMovementSource);
                _movement.gravityFreezeGroup.AddGravityFreeze(_grappleGravityFreeze);
                _movement.yawRotationGroup.AddRotationSource(_grappleRotationSource);
                
                currentState = GrappleState.Targeting;
            }
        }
    }

    /// <summary>
    /// Turns the rotation source's yaw and the pitch target by joystick and mouse input, at 90
    /// degrees per second at full deflection times a sensitivity factor. SmoothDampAngle eases the
    /// applied pitch toward the target over about 0.1 seconds and handles wrap-around at 360
    /// degrees.
    /// </summary>
    void AimCamera()
    {
        float cameraSensitivity = 1f;
        if(cameraSensitivity <= 4f)
        {
            // Remaps the settings value from the 0–4 range onto a 0.2–1 multiplier. For example, a
            // setting of 4 gives 1, so a full stick turns 90 degrees per second, and a setting of
            // 0 gives 0.2, or 18 degrees per second.
            cameraSensitivity = ExtraMath.Map(Settings.cameraSensitivity, 0f, 4f, 0.2f, 1f);
        }
        else if(cameraSensitivity > 4f)
        {
            cameraSensitivity = ExtraMath.Map(Settings.cameraSensitivity, 0f, 4f, 1f, 3f);
        }
            
        _grappleRotationSource.rotation += _input.inputSystem_Character.joystickCameraAxis.x * Time.deltaTime * 90f * cameraSensitivity;
        // Pitch is subtracted, so pushing the stick or mouse up lowers the Euler X angle and tilts
        // the view upward.
        _targetPitch -= _input.inputSystem_Character.joystickCameraAxis.y * Time.deltaTime * 90f * cameraSensitivity;
        _grappleRotationSource.rotation += _input.inputSystem_Character.mouseCameraAxis.x * Time.deltaTime * 90f * cameraSensitivity;
        _targetPitch -= _input.inputSystem_Character.mouseCameraAxis.y * Time.deltaTime * 90f * cameraSensitivity;
                
        _currentPitch = Mathf.SmoothDampAngle(_currentPitch, _targetPitch, ref _pitchVelocity, .1f);

        _aimPitchPivot.localRotation = Quaternion.Euler(_currentPitch, 0f, 0f);
    }

    bool CanTarget()
    {
        if (currentGrapplingPoint == null)
            return false;

        return true;
    }

    /// <summary>
    /// Points the aim at the current grappling point. Yaw comes from the horizontal offset and
    /// pitch from the height against horizontal distance, plus a 20-degree offset. The yaw is
    /// written straight into the rotation source, while the pitch is smoothed.
    /// </summary>
    void FocusTarget()
    {
        if (currentGrapplingPoint != null)
        {
            Vector3 toGrapple = (currentGrapplingPoint.transform.position - _camera2.yawRotator.transform.position);
            float distance = toGrapple.XZ().magnitude;
            float newYaw = (toGrapple.XZ()).AngleInDegrees();
            float newPitch = -(new Vector2(toGrapple.y, distance)).AngleInDegrees();
            
            _targetYaw = newYaw;
            _targetPitch = newPitch + 20f;
            
            // These steps wrap the pitch into the range -180 to 180. For example, 350 becomes 530,
            // then 170 after Repeat, then -10.
            _targetPitch += 180f;
            _targetPitch = Mathf.Repeat(_targetPitch, 360f);
            _targetPitch -= 180f;
                    
            _currentPitch =  Mathf.SmoothDampAngle(_currentPitch, _targetPitch, ref _pitchVelocity, .1f);

            _aimPitchPivot.localRotation = Quaternion.Euler(_currentPitch, 0f, 0f);
            
            _grappleRotationSource.rotation = _targetYaw;
        }
    }

    /// <summary>
    /// Creates the prompt once, at the target's position, and returns that frame because the
    /// constructor already placed it. Later frames only move it. With no target the prompt is
    /// destroyed, so a new one is made when a target appears.
    /// </summary>
    void UpdateButtonPrompt()
    {
        if (_buttonPrompt != null)
        {
            if (currentGrapplingPoint == null)
            {
                CleanButtonPrompt();
            }
            else
            {
                Vector3 promptPos = currentGrapplingPoint.transform.position;

                if (_grappleButtonPrompt == null)
                {
                    _grappleButtonPrompt = new ButtonPrompt("Grapple", ButtonPromptPriorityLevel.Grapple, "Character.AlienAbility1", promptPos, false, true);
                    _buttonPrompt.AddButtonPrompt(_grappleButtonPrompt);
                    return;
                }

                _grappleButtonPrompt.UpdatePosition(promptPos);
            }
        }
    }

    void CleanButtonPrompt()
    {
        if (_grappleButtonPrompt != null)
        {
            _grappleButtonPrompt.Destroy();
            _grappleButtonPrompt = null;
        }
    }

    /// <summary>
    /// Switches targets with a sideways stick flick, one switch per flick. A push beyond 0.35
    /// clears the latch, even when no candidate is found, and the stick must drop below 0.25 before
    /// the latch is set again.
    /// </summary>
    void CheckSwitchTarget()
    {
        if (_input != null)
        {
            if (_changeTargetReturnToCenter == true)
            {
                if (Mathf.Abs(_input.inputSystem_Character.moveAxis.x) > 0.35f)
                {
                    _changeTargetReturnToCenter = false;

                    // currentGrapplingPoint is read without a null check here, so a target must
                    // already exist when this branch runs.
                    float currentX = _camera2.camera.WorldToViewportPoint(currentGrapplingPoint.transform.position).x;

                    float smallestDistance = Mathf.Infinity;
                    GrapplingPoint newTarget = null;
                    
                    foreach (GrapplingPoint grapplingPoint in GrapplingPoint.grapplingPoints)
                    {
                        if (grapplingPoint != currentGrapplingPoint)
                        {
                            Vector3 viewPos = grapplingPoint.transform.position;
                            viewPos = _camera2.camera.WorldToViewportPoint(viewPos);
                            if (viewPos.z > 0)
                            {
                                float gapDist = Vector3.Distance(actor.transform.position + Vector3.up,
                                    grapplingPoint.transform.position);
                                // Candidates must pass the same rules as GetBestGrapplingPoint: in
                                // front of the camera, within the distance range, and no more than
                                // 1 from the viewport center.
                                if (gapDist < _maxDistance && gapDist > _minDistance && Vector2.Distance(new Vector2(0.5f, 0.5f), viewPos.XY()) <= 1f)
                                {
                                    // The candidate chosen is the one horizontally nearest on the
                                    // side the stick points to. For example, with the current
                                    // target at x 0.5 and candidates at 0.7 and 0.9, a push right
                                    // picks 0.7.
                                    float deltaX = viewPos.x - currentX;

                                    if (_input.inputSystem_Character.moveAxis.x > 0)
                                    {//move right
                                        if (deltaX > 0 && Mathf.Abs(deltaX) < smallestDistance)
                                        {
                                            smallestDistance = Mathf.Abs(deltaX);
                                            newTarget = grapplingPoint;
                                        }
                                    }
                                    else
                                    {//move left
                                        if (deltaX < 0 && Mathf.Abs(deltaX) < smallestDistance)
                                        {
                                            smallestDistance = Mathf.Abs(deltaX);
                                            newTarget = grapplingPoint;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (newTarget != null)
                    {
                        currentGrapplingPoint = newTarget;
                        
                        return;
                    }
                }
            }
            else
            {
                if (Mathf.Abs(_input.inputSystem_Character.moveAxis.x) < 0.25f)
                {
                    _changeTargetReturnToCenter = true;
                }
            }
        }
    }

    /// <summary>
    /// Uses onDown, so holding the button starts only one grapple. A press with no target just
    /// resets to Chilling and clears leftover sources. The state is set to Grappling before the
    /// coroutine starts, so the next UpdateBehaviour skips searching.
    /// </summary>
    void CheckGrapple()
    {
        if (_input != null)
        {
            if (_input.inputSystem_Character.alienAbility1.onDown && CanGrapple())
            {
                if (currentGrapplingPoint == null)
                {
                    currentState = GrappleState.Chilling;
                    
                    CleanUp();
                }
                else
                {
                    currentState = GrappleState.Grappling;
                    
                    _timeHolding = 0f;
                    _holdBreak = false;

                    _grappleRoutine = GrappleRoutine(currentGrapplingPoint);
                    StartCoroutine(_grappleRoutine);
                }
            }
        }
    }

    /// <summary>
    /// Any busy behaviour blocks a grapple: an open selection wheel, a conversation that stopped
    /// gameplay, death, being downed, dodging, teleporting, overloading, interacting or attacking.
    /// A behaviour the actor lacks never blocks.
    /// </summary>
    bool CanGrapple()
    {
        if (_transformation != null && _transformation.selectionWheelOpen)
        {
            return false;
        }
        if (_conversation != null && _conversation.gameplayStopped == true)
        {
            return false;
        }
        if (_healthAndDeath != null && _healthAndDeath.dead)
        {
            return false;
        }
        if (_deathReset != null && _deathReset.downed == true)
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
        if(_overload != null && _overload.overloading)
        {
            return false;
        }
        if (_interaction != null && _interaction.interacting)
        {
            return false;
        }
        if(_attack != null && _attack.attacking)
        {
            return false;
        }

        return true;
    }

    GrapplingPoint GetBestGrapplingPoint()
    {
        //Check to see if we are in any grapple zones. If so, use them even if the position is behind us. That's intended.
        if (_triggerObjects != null)
        {
            foreach (TriggerObject triggerObject in _triggerObjects.currentObjects)
            {
                if (triggerObject is GrappleZone)
                {
                    GrapplingPoint newGrapplingPoint = ((GrappleZone)triggerObject).GetGrapplingPoint(actor);

                    // A zone's point wins right away, before any scoring, unless it is the point
                    // just grappled within the last 4 seconds.
                    if (newGrapplingPoint != _mostRecentGrapplingPoint || _timeSinceGrapple > 4f)
                    {
                        return newGrapplingPoint;
                    }
                }
            }
        }

        // The search starts below zero so that a low-scoring point can still become the best one.
        float largestAimValue = -1f;
        GrapplingPoint bestPoint = null;

        //Look for a valid grapple point
        foreach (GrapplingPoint grapplingPoint in GrapplingPoint.grapplingPoints)
        {
            Vector3 viewPos = grapplingPoint.transform.position;
            viewPos = _camera2.camera.WorldToViewportPoint(viewPos);
            // A positive viewport z means the point is in front of the camera. The viewport
            // distance limit of 1 allows points somewhat past the screen edges, since the screen
            // corners are only about 0.71 from the center.
            if (viewPos.z > 0)
            {
                float gapDist = Vector3.Distance(actor.transform.position + Vector3.up,
                    grapplingPoint.transform.position);
                if (gapDist < _maxDistance && gapDist > _minDistance)
                {
                    float viewportDistance = Vector2.Distance(new Vector2(0.5f, 0.5f), viewPos.XY());
                    if (viewportDistance <= 1f)
                    {
                        if (grapplingPoint != _mostRecentGrapplingPoint || _timeSinceGrapple > 4f)
                        {
                            //This value is large when the grapple point is close to the center and close by. Something
                            //with bad direction and good distance can still win
                            float aimValue = 0f ;
                            // Each term scores 1 at its best end: a point at the exact screen
                            // center, or at exactly _minDistance. Each scores 0 at the other end:
                            // 0.333 from center, or at _maxDistance. Halving the sum averages the
                            // two terms, so a centered point at minimum distance scores 1.
                            aimValue += ExtraMath.Map(viewportDistance, 0f, 0.333f, 1f, 0f);
                            aimValue += ExtraMath.Map(gapDist, _minDistance, _maxDistance, 1f, 0f);
                            
                            aimValue /= 2f;

                            if (aimValue > largestAimValue)
                            {
                                largestAimValue = aimValue;
                                bestPoint = grapplingPoint;
                            }
                        }
                    }
                }
            }
        }

        return bestPoint;
    }

    /// <summary>
    /// Hides the line in every case, but fires grappleCompleteEvent and returns to Chilling only
    /// when a routine is running. Because the coroutine is stopped before its tail runs, a
    /// cancelled grapple does not record _mostRecentGrapplingPoint or set the fall speed. CleanUp
    /// always runs, so targeting sources and the prompt are released too.
    /// </summary>
    public void CancelGrapple()
    {
        _line.enabled = false;
        
        if (_grappleRoutine != null)
        {
            grappleCompleteEvent.Invoke();
            
            StopCoroutine(_grappleRoutine);
            _grappleRoutine = null;

            currentState = GrappleState.Chilling;
        }

        CleanUp();
    }

    IEnumerator GrappleRoutine(GrapplingPoint grapplingPoint)
    {
        shootGrappleEvent.Invoke(grapplingPoint);
        grapplingPoint.gotGrappledEvent.Invoke();
        
        _timeSinceGrapple = 0f;
        
        // Clears any targeting sources and the prompt before this routine adds its own.
        CleanUp();

        if(_attack != null)
        {
            _attack.CancelCurrentAttack();
        }

        if (_movement != null)
        {
            // The goal is the point's positionOffset carried into world space, while the line is
            // drawn to the point's transform position. The starting distance measured here later
            // fixes both the progress fraction and the timeout.
            Vector3 grapplePosition = grapplingPoint.transform.TransformPoint(grapplingPoint.positionOffset);
            float grappleDistance = (grapplePosition - actor.transform.position).magnitude;
            Vector3 grappleDirNormalized = (grapplePosition - actor.transform.position) / grappleDistance;
            float grappleAngle = Mathf.Atan2(grappleDirNormalized.x, grappleDirNormalized.z) * Mathf.Rad2Deg;
            
            _grappleMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Grapple, MovementSource.MotionType.Override, "Grapple");
            _movement.movementGroup.AddMovementSource(_grappleMovementSource);
            
            _grappleGravityFreeze = new GravityFreeze("Grapple");
            _movement.gravityFreezeGroup.AddGravityFreeze(_grappleGravityFreeze);
            
            // This yaw source turns the actor to face the goal at rate 16, faster than the 10 used
            // while targeting.
            _grappleRotationSource = new RotationSource(grappleAngle, RotationPriorityLevel.Grapple, "Grapple", 16f);
            _movement.yawRotationGroup.AddRotationSource(_grappleRotationSource);

            _line.enabled = true;
            
            //grapple shoot
            float timer = 0f;
            // The shoot phase lasts 0.25 seconds. The line's end moves at twice that rate and
            // Vector3.Lerp clamps at 1, so the line reaches the point halfway through and then
            // holds there.
            while (timer < 1f)
            {
                timer += Time.deltaTime / .25f;

                _line.SetPosition(0, _hand.position);
                _line.SetPosition(1, Vector3.Lerp(_hand.position, grapplingPoint.transform.position, timer * 2f));
                
                yield return 0;
            }

            grappleLatchOnAndPullEvent.Invoke();
            
            // The timeout allows about 1.67 times the time needed at full speed. For example, 20
            // units at speed 30 gives 0.667 seconds, so about 1.11 seconds.
            float timeout = grappleDistance / _speed * 1.666f;
            
            if (grapplingPoint.grapplePointType == GrapplingPoint.GrapplePointType.ZipToPoint)
            {
                while (true)
                {
                    if (grapplingPoint == null)
                        break;
                    
                    Vector3 bumpOutDir = new Vector3();
                    // Rotating the goal direction by -90 degrees about the actor's right axis
                    // gives a perpendicular direction. For a level forward direction this points
                    // straight up, which bows the path into an arc.
                    bumpOutDir = (grapplePosition - actor.transform.position).normalized;
                    bumpOutDir = Quaternion.AngleAxis(-90f, actor.transform.right) * bumpOutDir;
                
                    Debug.DrawRay(transform.position, bumpOutDir, Color.white);
                
                    // The remaining distance is measured before the goal position is refreshed, so
                    // progress uses last frame's goal. For example, a start of 20 and a remaining
                    // 5 give progress 0.75 for the curve.
                    float grappleDistanceCurrent = (grapplePosition - actor.transform.position).magnitude;
                    grapplePosition = grapplingPoint.transform.TransformPoint(grapplingPoint.positionOffset);
                    grappleDirNormalized = (grapplePosition - actor.transform.position).normalized;
                    grappleAngle = Mathf.Atan2(grappleDirNormalized.x, grappleDirNormalized.z) * Mathf.Rad2Deg;
                    
                    _grappleMovementSource.movement = grappleDirNormalized * _speed;
                    _grappleMovementSource.movement *= _speedCurve.Evaluate(1f - (grappleDistanceCurrent / grappleDistance));
                        
                    _grappleMovementSource.movement += bumpOutDir * 15f * _speedCurve.Evaluate(1f - (grappleDistanceCurrent / grappleDistance));
                
                    Debug.DrawRay(transform.position, _grappleMovementSource.movement, Color.cyan);
                
                    _grappleRotationSource.rotation = grappleAngle;
                    
                    _line.SetPosition(0, _hand.position);
                    _line.SetPosition(1, grapplingPoint.transform.position);

                    // The zip ends within 1 unit of the goal, when the timeout runs out, or when
                    // the point is destroyed.
                    if (Vector3.Distance(grapplePosition, actor.transform.position) < 1f)
                        break;

                    timeout -= Time.deltaTime;

                    if (timeout <= 0f)
                        break;
                    
                    yield return 0;
                }
            }
            else if (grapplingPoint.grapplePointType == GrapplingPoint.GrapplePointType.PullToMe)
            {
                // A PullToMe point moves its parent enemy rather than the actor. Without a parent
                // the pull is skipped and the routine goes straight to its tail.
                _grapplingEnemy = grapplingPoint.parentActor;
                    
                if (_grapplingEnemy != null)
                {
                    _enemyGrappleMovementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Grapple, MovementSource.MotionType.Override, "Enemy Grapple");
                    
                    _enemyGrappleGravityFreeze = new GravityFreeze("Enemy Grapple");
                    
                    Actor_MovementSimple enemyMovementSimple = grapplingPoint.parentActor.GetBehaviour<Actor_MovementSimple>();
                    Actor_MovementHover enemyMovementHover = grapplingPoint.parentActor.GetBehaviour<Actor_MovementHover>();
                
                    // Simple movement takes priority. A hover mover is used only when the enemy
                    // has no simple movement.
                    if (enemyMovementSimple != null)
                    {
                        enemyMovementSimple.movementGroup.AddMovementSource(_enemyGrappleMovementSource);
                        enemyMovementSimple.gravityFreezeGroup.AddGravityFreeze(_enemyGrappleGravityFreeze);
                    }
                    else// there should be one
                    if (enemyMovementHover != null)
                    {
                        enemyMovementHover.movementGroup.AddMovementSource(_enemyGrappleMovementSource);
                        enemyMovementHover.gravityFreezeGroup.AddGravityFreeze(_enemyGrappleGravityFreeze);
                    }

                    while (true)
                    {
                        if (grapplingPoint == null)
                            break;

                        // A Warper enemy that starts warping ends the pull at once.
                        if (_grapplingEnemy.GetBehaviour<Actor_Enemy>().enemyType == EnemyType.Warper)
                        {
                            Actor_EnemyAI_Warper warper = _grapplingEnemy.GetBehaviour<Actor_EnemyAI_Warper>();

                            if (warper != null)
                            {
                                if (warper.warping)
                                {
                                    break;
                                }
                            }
                        }
                        
                        // The enemy is drawn to one unit above and one unit in front of the actor,
                        // and this spot is recomputed each frame as the actor moves.
                        Vector3 grapplePositionBasedOnPlayer = actor.transform.position + Vector3.up;
                        grapplePositionBasedOnPlayer += actor.transform.forward;

                        _line.SetPosition(0, _hand.position);
                        _line.SetPosition(1, grapplingPoint.transform.position);

                        if (_grapplingEnemy == null || _enemyGrappleMovementSource == null)
                            break;
                        
                        // The enemy moves at a constant _speed with no curve. Hover movers also
                        // get the vertical component as a fall-speed override, so they can be
                        // lifted or lowered.
                        _enemyGrappleMovementSource.movement = (grapplePositionBasedOnPlayer - _grapplingEnemy.transform.position).normalized;
                        _enemyGrappleMovementSource.movement *= _speed;

                        if (enemyMovementHover != null)
                        {
                            enemyMovementHover.OverrideFallSpeed(_enemyGrappleMovementSource.movement.y);
                        }
                    
                        // The pull stops within 2 units of that spot, or when the shared timeout
                        // runs out.
                        if (Vector3.Distance(_grapplingEnemy.transform.position, grapplePositionBasedOnPlayer) < 2f)
                            break;

                        timeout -= Time.deltaTime;

                        if (timeout <= 0f)
                            break;
                        
                        yield return 0;
                    }
                }
            }

            _line.enabled = false;
        }

        currentState = GrappleState.Chilling;
        
        // Recording the point here starts the 4-second window in which the search ignores it.
        _mostRecentGrapplingPoint = grapplingPoint;
        
        grappleCompleteEvent.Invoke();
        
        // Sets the actor's fall speed to 3 on the character controller once the grapple ends.
        _movement.customCharacterController.SetFallSpeed(3f);

        CleanUp();
        
        // Cleared last, so grappling stays true while the completion event's listeners run.
        _grappleRoutine = null;
    }

    /// <summary>
    /// Destroys every grapple source owned by this component and clears each field, so calling it
    /// again is harmless. It also restores a grabbed hover enemy's fall-speed override to 0 and
    /// removes the grapple button prompt.
    /// </summary>
    void CleanUp()
    {
        if (_grappleMovementSource != null)
        {
            _grappleMovementSource.Destroy();
            _grappleMovementSource = null;
        }
        
        if (_grappleGravityFreeze != null)
        {
            _grappleGravityFreeze.Destroy();
            _grappleGravityFreeze = null;
        }

        if (_grappleRotationSource != null)
        {
            _grappleRotationSource.Destroy();
            _grappleRotationSource = null;
        }
        
        if (_enemyGrappleMovementSource != null)
        {
            _enemyGrappleMovementSource.Destroy();
            _enemyGrappleMovementSource = null;
        }
        
        if (_enemyGrappleGravityFreeze != null)
        {
            _enemyGrappleGravityFreeze.Destroy();
            _enemyGrappleGravityFreeze = null;
        }

        if (_enemyGrappleRotationSource != null)
        {
            _enemyGrappleRotationSource.Destroy();
            _enemyGrappleRotationSource = null;
        }
        
        if(_grapplingEnemy != null)
        {
            Actor_MovementHover movementHover = _grapplingEnemy.GetBehaviour<Actor_MovementHover>();
            if (movementHover != null)
            {
                movementHover.OverrideFallSpeed(0f);
            }

            _grapplingEnemy = null;

        }
        
        CleanButtonPrompt();
    }
}
