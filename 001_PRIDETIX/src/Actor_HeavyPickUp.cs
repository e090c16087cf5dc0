/*
 * Lets an actor lift, carry, drop and throw heavy objects. Each update it looks for a throw zone
 * among the triggered objects. If holding, it keeps the object between the two hand transforms and
 * offers a throw. Otherwise it searches for a free object near the check point and offers to lift
 * it, or spawns a rock from a prefab when nothing is nearby. Pick-up, drop and throw each run as a
 * coroutine that first stops the others and clears the shared movement and rotation sources, so
 * only one runs at a time and the actor is held in place meanwhile. Mission quit, mission fail and
 * termination all release a held object upward and remove the prompts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PathCreation;
using PRIDETIX.Common;
using System.Collections;
using PRIDETIX.Common.Utility;

public class Actor_HeavyPickUp : ActorBehaviour
{
    #region Classes
    
    public class HeavyPickUpEvent : ExtendedEvent<HeavyPickUp> { }
    
    #endregion
    
    #region Actor_HeavyPickUp

    #region Fields

    /// <summary>
    /// This is used as a distance: the default throw target lies this far ahead, and enemies are
    /// searched within this radius.
    /// </summary>
    [SerializeField] private float _throwForce;
    /// <summary>
    /// It is only drawn as an editor gizmo; the carry position comes from the hands.
    /// </summary>
    [SerializeField] private float _holdHeight;
    /// <summary>
    /// Its position and local x scale give the centre and radius of the overlap sphere that looks
    /// for objects to lift.
    /// </summary>
    [SerializeField] private Transform _pickUpCheckPoint;
    [SerializeField] private Transform _pickUpSpawnPoint;
    /// <summary>
    /// The drop routine samples this path from start to end to move the held object along it.
    /// </summary>
    [SerializeField] private PathCreator _dropPath;
    [SerializeField] private GameObject _groundPickupPrefab;

    [SerializeField] private Transform _leftHand;
    [SerializeField] private Transform _rightHand;

    private Actor_Input _input;
    private Actor_Movement _movement;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_Conversation _conversation;
    private Actor_Transformation _transformation;
    private Actor_Interaction _interaction;
    private Actor_Dodge _dodge;
    private Actor_Animation _animation;
    private Actor_PushPull _pushPull;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_TriggerObjects _triggerObjects;
    private Actor_DeathReset _deathReset;
    private Actor_Teleport _teleport;
    private Actor_Smashing _smashing;
    private Actor_Attack _attack;
    
    private float _timeSincePickUp;
    /// <summary>
    /// It counts up on each frame the actor isn't holding anything. CanPickUp refuses while it is
    /// under 0.5, giving a half-second gap after a drop or throw before another lift.
    /// </summary>
    private float _timeSinceRelease;

    /// <summary>
    /// Each field holds the running coroutine and is nulled when it ends or is stopped; the
    /// pickingUp, dropping and throwing properties read these fields directly.
    /// </summary>
    private IEnumerator _pickUpRoutine;
    private IEnumerator _dropRoutine;
    private IEnumerator _throwRoutine;

    /// <summary>
    /// All three routines share these sources. ClearSources destroys whichever ones exist, so
    /// starting a new routine never leaves the previous routine's override behind.
    /// </summary>
    private MovementSource _movementSourceLateral;
    private RotationSource _rotationSource;

    private ButtonPrompt _pickupButtonPrompt;
    private ButtonPrompt _throwZoneButtonPrompt;
    /// <summary>
    /// Refreshed every update; ThrowRoutine reads it to aim at the zone's throw point instead of
    /// choosing a target.
    /// </summary>
    private HeavyPickUp_ThrowZone _currentThrowZone;
    
    #endregion

    #region Properties

    public HeavyPickUpEvent pickUpEvent { get; private set; } = new HeavyPickUpEvent();
    public HeavyPickUpEvent spawnPickUpEvent { get; private set; } = new HeavyPickUpEvent();
    public HeavyPickUpEvent dropEvent { get; private set; } = new HeavyPickUpEvent();
    public HeavyPickUpEvent throwEvent { get; private set; } = new HeavyPickUpEvent();
    public HeavyPickUp hoverPickUp { get; private set; }
    public HeavyPickUp currentPickup { get; private set; }
    /// <summary>
    /// This becomes true as soon as PickUpRoutine assigns currentPickup, so it overlaps pickingUp
    /// during the lift animation.
    /// </summary>
    public bool holding { get { return (currentPickup != null); } }
    public bool pickingUp { get { return (_pickUpRoutine != null); } }
    public bool dropping { get { return (_dropRoutine != null); } }
    public bool throwing { get { return (_throwRoutine != null); } }
    public bool doingAnything { get { return (pickingUp || dropping || throwing || holding); } }

    #endregion
    #region Behaviours

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _animation = GetBehaviour<Actor_Animation>();
        _pushPull = GetBehaviour<Actor_PushPull>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _triggerObjects = GetBehaviour<Actor_TriggerObjects>();
        _deathReset =  GetBehaviour<Actor_DeathReset>();
        _teleport =  GetBehaviour<Actor_Teleport>();
        _smashing = GetBehaviour<Actor_Smashing>();
        _attack = GetBehaviour<Actor_Attack>();
        
        // Quit and fail share one handler because both must release whatever is held and tidy up
        // the same way.
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
    }

    #endregion

    #region Mission

    /// <summary>
    /// Stops any routine, removes the movement and rotation overrides, and releases a held object
    /// straight up. throwEvent fires first, so listeners treat the release as a throw.
    /// </summary>
    void MissionQuitReceived(MissionData missionData)
    {
        StopRoutines();
        ClearSources();
        
        if (currentPickup != null)
        {
            throwEvent.Invoke(currentPickup);
            currentPickup.Release(Vector3.up);
            currentPickup = null;
        }
        
        CleanPickUpButtonPrompt();
        CleanThrowZoneButtonPrompt();
    }

    #endregion
    
    #region Update

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Cleared first so a zone left last frame doesn't linger; only the first throw zone found
        // in the trigger list is used.
        _currentThrowZone = null;
        if (_triggerObjects != null)
        {
            foreach (var triggerObject in _triggerObjects.currentObjects)
            {
                if (triggerObject is HeavyPickUp_ThrowZone)
                {
                    _currentThrowZone = triggerObject as HeavyPickUp_ThrowZone;
                    break;
                }
            }
        }

        // During a lift or drop, no prompt is shown and no input is read, because the running
        // routine owns the object's position.
        if (dropping || pickingUp)
        {
            CleanThrowZoneButtonPrompt();
            CleanPickUpButtonPrompt();
        }
        else
        {
            if (holding)
            {
                var parentTransform = actor.transform;
                if (_animation != null)
                {
                    parentTransform = _animation.animator.transform;
                }

                // Centres the object between the hands, then lowers it by its pivot offset. For
                // example, hands at y=2 and y=2.4 with pivotOffset 0.5 put the object at y=1.7.
                currentPickup.transform.position = ((_leftHand.position + _rightHand.position) / 2f) - (Vector3.up * currentPickup.pivotOffset);
                // Uses the animator's rotation when there is an Actor_Animation, else the actor
                // root's, so the object turns with the visible body.
                currentPickup.transform.rotation = parentTransform.rotation;

                // The throw-zone prompt appears only while holding inside a zone. Throwing outside
                // a zone still works, just without a prompt.
                if (_currentThrowZone != null)
                {
                    var position = _currentThrowZone.buttonPromptPoint;
                    if (_throwZoneButtonPrompt == null)
                    {
                        // The prompt is created once and then only moved, so it persists across
                        // frames until a Clean call destroys it.
                        _throwZoneButtonPrompt = new ButtonPrompt("Heavy Pick Up Throw Zone", ButtonPromptPriorityLevel.HeavyPickUp, "Character.AlienAbility1", position);
                        _buttonPrompt.AddButtonPrompt(_throwZoneButtonPrompt);
                    }
                    else
                    {
                        _throwZoneButtonPrompt.UpdatePosition(position);
                    }
                }

                // The same ability button both lifts and throws; this branch handles the press
                // only while holding.
                if (_input != null && _input.inputSystem_Character.alienAbility1.onDown && CanThrow())
                {
                    Throw();
                }

                // Removes any pick-up prompt left from before the object was taken.
                CleanPickUpButtonPrompt();
            }
            else
            {
                CleanThrowZoneButtonPrompt();
            
                // MoveTowards with a limit of 100 both advances by frame time and caps the value,
                // so it can't grow without bound.
                _timeSinceRelease = Mathf.MoveTowards(_timeSinceRelease, 100f, Time.deltaTime);
                hoverPickUp = null;
                // Searches only the Ground layer. If several free objects overlap, the last one in
                // the hits array becomes hoverPickUp.
                var hits = Physics.OverlapSphere(_pickUpCheckPoint.position, _pickUpCheckPoint.localScale.x, 1 << LayerMask.NameToLayer("Ground"));
                foreach (var hit in hits)
                {
                    var heavyPickUp = hit.GetComponent<HeavyPickUp>();
                    // Skips objects that already have a holder or have been released.
                    if (heavyPickUp != null && !heavyPickUp.pickedUp && !heavyPickUp.released)
                    {
                        hoverPickUp = heavyPickUp;
                    }
                }

                if (_buttonPrompt != null)
                {
                    if (hoverPickUp == null)
                    {
                        CleanPickUpButtonPrompt();
                    }
                    else
                    {
                        var position = hoverPickUp.transform.position;
                        if (_pickupButtonPrompt == null)
                        {
                            _pickupButtonPrompt = new ButtonPrompt("Heavy Pick Up", ButtonPromptPriorityLevel.HeavyPickUp, "Character.AlienAbility1", position);
                            _buttonPrompt.AddButtonPrompt(_pickupButtonPrompt);
                        }
                        else
                        {
                            _pickupButtonPrompt.UpdatePosition(position);
                        }
                    }
                }

                // A press with nothing nearby isn't ignored: it spawns a rock at the spawn point
                // instead.
                if (_input != null && _input.inputSystem_Character.alienAbility1.onDown && CanPickUp())
                {
                    if (hoverPickUp != null)
                    {
                        if (_pickupButtonPrompt != null)
                        {
                            _pickupButtonPrompt.ButtonPressed();
                        }
                        PickUp(hoverPickUp, false);
                    }
                    else
                    {
                        var spawnedRock = Instantiate(_groundPickupPrefab, _pickUpSpawnPoint.position, _pickUpSpawnPoint.rotation);
                        // Moves the rock into the actor's scene so it belongs to that scene rather
                        // than staying in whichever scene is active.
                        SceneManager.MoveGameObjectToScene(spawnedRock, this.actor.gameObject.scene);
                        // The spawn event fires before PickUp, so effects such as the rock-pull
                        // particles start on the same frame as the lift.
                        spawnPickUpEvent.Invoke(spawnedRock.GetComponent<HeavyPickUp>());
                        PickUp(spawnedRock.GetComponent<HeavyPickUp>(), true);
                    }
                }
            }
        }
    }

    void CleanPickUpButtonPrompt()
    {
        if (_pickupButtonPrompt != null)
        {
            _pickupButtonPrompt.Destroy();
            _pickupButtonPrompt = null;
        }
    }

    void CleanThrowZoneButtonPrompt()
    {
        if (_throwZoneButtonPrompt != null)
        {
            _throwZoneButtonPrompt.Destroy();
            _throwZoneButtonPrompt = null;
        }
    }
    
    /// <summary>
    /// Returns false for any blocking state. These are: push-pull hover or grab, death, being
    /// airborne, a stopped conversation, an open selection wheel, pause, interaction, dodging, an
    /// active drop or throw, the half-second after a release, being downed, teleporting, smashing
    /// or attacking. A missing behaviour doesn't block. pickingUp and holding aren't tested here
    /// because UpdateBehaviour only asks when neither is true.
    /// </summary>
    public bool CanPickUp()
    {
        if (_pushPull != null)
        {
            if (_pushPull.hovering == true)
            { return false; }
            if (_pushPull.grabbing == true)
            { return false; }
        }
        if (_healthAndDeath != null && _healthAndDeath.dead)
        { return false; }
        if (_movement != null && _movement.customCharacterController.grounded == false)
        { return false; }
        if (_conversation != null && _conversation.gameplayStopped)
        { return false; }
        if (_transformation != null && _transformation.selectionWheelOpen)
        { return false; }
        if (PauseReceiver.paused)
        { return false; }
        if (_interaction != null && _interaction.interacting)
        { return false; }
        if (_dodge != null && _dodge.dodging)
        { return false; }
        if (dropping)
        { return false; }
        if (throwing)
        { return false; }
        if (_timeSinceRelease < 0.5f)
        { return false; }
        if (_deathReset != null && _deathReset.downed)
        { return false; }
        if (_teleport != null && _teleport.teleporting)
        { return false; }
        if (_smashing != null && _smashing.smashing) { return false; }
        if (_attack != null && _attack.attacking) { return false; }
        
        return true;
    }

    /// <summary>
    /// Only called while holding, so currentPickup is set here; the object's own canThrow flag can
    /// also refuse the throw.
    /// </summary>
    bool CanThrow()
    {
        if (pickingUp)
        { return false; }
        if (dropping)
        { return false; }
        if (throwing)
        { return false; }
        if (currentPickup.canThrow == false)
        { return false; }

        return true;
    }

    /// <summary>
    /// Runs the same cleanup as a mission ending when the behaviour is terminated.
    /// </summary>
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        StopRoutines();
        ClearSources();
        if (currentPickup != null)
        {
            throwEvent.Invoke(currentPickup);
            currentPickup.Release(Vector3.up);
            currentPickup = null;
        }

        CleanPickUpButtonPrompt();
        CleanThrowZoneButtonPrompt();
    }

    /// <summary>
    /// Stopping routines and clearing sources first means a lift that interrupts a drop or throw
    /// leaves none of that routine's coroutine or overrides running. spawned selects the faster
    /// lift curve.
    /// </summary>
    public void PickUp(HeavyPickUp pickup, bool spawned)
    {
        StopRoutines();
        ClearSources();
        _pickUpRoutine = PickUpRoutine(pickup, spawned);
        StartCoroutine(_pickUpRoutine);
    }

    /// <summary>
    /// DropRoutine reads currentPickup straight away, so this should only be called while holding.
    /// </summary>
    public void Drop()
    {
        StopRoutines();
        ClearSources();
        _dropRoutine = DropRoutine();
        StartCoroutine(_dropRoutine);
    }

    public void Throw()
    {
        StopRoutines();
        ClearSources();
        _throwRoutine = ThrowRoutine();
        StartCoroutine(_throwRoutine);
    }

    /// <summary>
    /// Draws a circle at the hold height above the actor in the editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        DebugExtension.DrawCircle(transform.position + Vector3.up * _holdHeight, transform.up, Color.white);
    }
    #endregion

    #region Routines

    /// <summary>
    /// Fires pickUpEvent, claims the object, then freezes lateral movement with an override source
    /// and turns the actor to face the object. After a 0.2-second wait, it moves the object into
    /// the hands over 0.15 seconds.
    /// </summary>
    private IEnumerator PickUpRoutine(HeavyPickUp pickup, bool spawned)
    {
        pickUpEvent.Invoke(pickup);
        
        //Set Pick Up & Player State
        currentPickup = pickup;
        currentPickup.PickUp(this.actor);
        _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.HeavyPickUp, MovementSource.MotionType.Override, "Heavy Pickup");
        _movement.movementGroup.AddMovementSource(_movementSourceLateral);
        // Atan2(dx, dz) gives the yaw from the actor to the object, with 0 along +z. For example,
        // dx=1 and dz=1 give 45 degrees.
        float yRot = Mathf.Atan2(pickup.transform.position.x - actor.transform.position.x, pickup.transform.position.z - actor.transform.position.z) * Mathf.Rad2Deg;
        _rotationSource = new RotationSource(yRot, RotationPriorityLevel.HeavyPickUp, "Heavy Pickup", 10f);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        _movement.AlignInputYaw(yRot);
        var parentTransform = actor.transform;
        if (_animation != null)
        {
            parentTransform = _animation.animator.transform;
        }

        // The start is captured once so the lerp begins where the object lay. The end is
        // recomputed every frame because the hands move with the animation.
        var startPosition = currentPickup.transform.position;
        var endPosition = ((_leftHand.position + _rightHand.position) / 2f) - (Vector3.up * currentPickup.pivotOffset);

        yield return new WaitForSeconds(0.2f);
        
        //Animate Over Time
        var length = 0.15f;
        // The timer runs from 0 to 1 over the length: each frame adds deltaTime / 0.15, so at 60
        // fps the lift ends in about 9 frames.
        var timer = 0f;
        while (timer < 1f)
        {
            endPosition = ((_leftHand.position + _rightHand.position) / 2f) - (Vector3.up * currentPickup.pivotOffset);
            currentPickup.transform.rotation = parentTransform.rotation;
            // A spawned rock reaches the hands three times faster. Clamp01(timer * 3) hits 1 at a
            // timer of about 0.33, roughly 0.05 seconds in, then stays there.
            if (spawned)
            {
                currentPickup.transform.position = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp01(timer * 3f));
            }
            else
            {
                currentPickup.transform.position = Vector3.Lerp(startPosition, endPosition, timer);
            }
            timer += Time.deltaTime / length;
            yield return null;
        }

        // Clearing the sources frees the actor. From here UpdateBehaviour carries the object each
        // frame, because holding stays true once the pickingUp flag is cleared on the next line.
        _timeSincePickUp = 0f;
        ClearSources();
        _pickUpRoutine = null;
    }

    /// <summary>
    /// Holds the actor at its current yaw and moves the object along the drop path over 0.5
    /// seconds. It then releases the object and keeps the actor locked another 0.25 seconds.
    /// </summary>
    private IEnumerator DropRoutine()
    {
        dropEvent.Invoke(currentPickup);
        
        //Set Pick Up & Player State
        _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.HeavyPickUp, MovementSource.MotionType.Override, "Heavy Pickup");
        _movement.movementGroup.AddMovementSource(_movementSourceLateral);
        // Locks yaw to the current facing rather than turning the actor.
        _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.HeavyPickUp, "Heavy Pickup", 10f);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);

        //Animate Over Time
        var length = 0.5f;
        var timer = 0f;
        while(timer < 1f)
        {
            // A timer of 0 to 1 maps to the path's start and end; EndOfPathInstruction.Stop keeps
            // a timer past 1 at the end point.
            currentPickup.transform.position = _dropPath.path.GetPointAtTime(timer, EndOfPathInstruction.Stop) - (Vector3.up * currentPickup.pivotOffset);

            timer += Time.deltaTime / length;
            yield return null;
        }

        currentPickup.Release(Vector3.zero);
        currentPickup = null;
        // Starts the half-second gap that CanPickUp checks before allowing another lift.
        _timeSinceRelease = 0f;

        //Wait for some frames wait for changes enough for player to move away
        yield return new WaitForSeconds(0.25f);
        // Sources are cleared only after the extra wait, so the actor stays rooted slightly past
        // the release.
        ClearSources();
        _dropRoutine = null;
    }

    /// <summary>
    /// Fires throwEvent, locks the actor, and turns it toward a throw zone if one is active. After
    /// a 0.3-second wait, it picks a target and releases the object toward it, then keeps the lock
    /// 0.15 seconds more.
    /// </summary>
    private IEnumerator ThrowRoutine()
    {
        //Throw Pick Up Event
        throwEvent.Invoke(currentPickup);
        
        //Set Pick Up & Player State
        _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.HeavyPickUp, MovementSource.MotionType.Override, "Heavy Pickup");
        _movement.movementGroup.AddMovementSource(_movementSourceLateral);
        _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.HeavyPickUp, "Heavy Pickup", 10f);
        _movement.yawRotationGroup.AddRotationSource(_rotationSource);

        if (_currentThrowZone != null)
        {
            // Faces the zone's throw point using the angle of the flat XZ direction, replacing the
            // current-facing yaw set just above.
            _rotationSource.rotation = (_currentThrowZone.throwPoint - actor.transform.position).XZ().AngleInDegrees();
            _movement.AlignInputYaw(_rotationSource.rotation);
        }
        
        yield return new WaitForSeconds(0.3f);
        
        // The default target is a point _throwForce units straight ahead; it is kept when no zone
        // or qualifying enemy is found.
        var throwPoint = actor.transform.position + actor.transform.forward * _throwForce;
        if (_currentThrowZone != null)
        {
            throwPoint = _currentThrowZone.throwPoint;
        }
        else
        {
            // Only enemies within _throwForce, within 60 degrees of facing and more than 5 units
            // away qualify. Flyers and warpers take precedence once one is seen. Within the chosen
            // group the farthest wins, since a candidate replaces the target only when it is
            // farther than smallestDistance.
            bool flyer = false;
            var smallestDistance = 0f;
            var touchingDistance = 5f;
            var lineUp = 60f;
            var hits = Physics.OverlapSphere(actor.transform.position, _throwForce, 1 << LayerMask.NameToLayer("Hitbox"));
            foreach (var hit in hits)
            {
                // DeltaAngle wraps the difference, so an enemy at 350 degrees with the actor
                // facing 10 differs by 20 and still qualifies.
                if (Mathf.Abs(Mathf.DeltaAngle((hit.transform.position - actor.transform.position).XZ().AngleInDegrees(), actor.transform.eulerAngles.y)) < lineUp)
                {
                    var hitboxCollider = hit.GetComponent<HitboxCollider>();
                    if (hitboxCollider != null)
                    {
                        var hitActor = hitboxCollider.root.parentActor;
                        if (hitActor != null)
                        {
                            var hitEnemy = hitActor.GetBehaviour<Actor_Enemy>();
                            if (hitEnemy != null)
                            {
                                var distance = Vector3.Distance(actor.transform.position, hitActor.transform.position);
                                if (distance > touchingDistance)
                                {
                                    // The first flyer or warper seen is taken even if a ground
                                    // enemy chosen earlier was farther; after that, only farther
                                    // flyers or warpers replace it.
                                    if (hitEnemy.enemyType == EnemyType.Flyer || hitEnemy.enemyType == EnemyType.Warper)
                                    {
                                        if (flyer)
                                        {
                                            if (distance > smallestDistance)
                                            {
                                                throwPoint = hitActor.transform.position;
                                                smallestDistance = distance;
                                            }
                                        }
                                        else
                                        {
                                            flyer = true;
                                            smallestDistance = distance;
                                            throwPoint = hitActor.transform.position;
                                        }
                                    }
                                    else
                                    {
                                        if (!flyer)
                                        {
                                            if (distance > smallestDistance)
                                            {
                                                throwPoint = hitActor.transform.position;
                                                smallestDistance = distance;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // Guarded because currentPickup is read after the wait. The second argument tells the
        // object whether the target came from a throw zone.
        if (currentPickup != null)
        {
            currentPickup.Release(throwPoint, _currentThrowZone != null);
        }
        currentPickup = null;
        _timeSinceRelease = 0f;

        //Wait for some frames wait for changes enough for player to move away
        yield return new WaitForSeconds(0.15f);
        ClearSources();
        _throwRoutine = null;
    }
    #endregion

    #region Utility

    /// <summary>
    /// Stops whichever routines are running and nulls their handles, so the pickingUp, dropping and
    /// throwing flags turn false at once.
    /// </summary>
    void StopRoutines()
    {
        if (_pickUpRoutine != null)
        {
            StopCoroutine(_pickUpRoutine);
            _pickUpRoutine = null;
        }
        if (_dropRoutine != null)
        {
            StopCoroutine(_dropRoutine);
            _dropRoutine = null;
        }
        if (_throwRoutine != null)
        {
            StopCoroutine(_throwRoutine);
            _throwRoutine = null;
        }
    }

    /// <summary>
    /// Destroys whichever movement and rotation sources exist and nulls them, so a repeated call
    /// does nothing.
    /// </summary>
    void ClearSources()
    {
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
    }
    
    #endregion
    
    #endregion
}
