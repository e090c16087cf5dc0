/*
 * Performs a timed ground dodge. TryDodge, called from input or other code, runs CanDodge's long
 * list of blocking states; if an attack is in progress it queues the dodge, otherwise it starts
 * one at once. A dodge registers an override movement source and a rotation source that turns the
 * actor toward the dodge direction. Each frame the movement speed is read from a curve over the
 * elapsed dodge time. Near the end the source switches to additive and the rotation is dropped,
 * and both are destroyed once the timer runs out. A queued dodge is retried through TryDodge when
 * the attack ends, so it can still be refused.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;

public class Actor_Dodge : ActorBehaviour
{
    /// <summary>
    /// Dodge duration in seconds. The timer counts down from this value, and the curve is read
    /// across it from 0 to 1.
    /// </summary>
    [SerializeField]
    private float _dodgeLength;

    /// <summary>
    /// Multiplier on the normalized dodge direction, scaled each frame by the curve value.
    /// </summary>
    [SerializeField]
    private float _dodgeForce;

    /// <summary>
    /// Read at 0 when the dodge starts and at 1 as the timer reaches zero.
    /// </summary>
    [SerializeField]
    private AnimationCurve _dodgeCurve;

    /// <summary>
    /// A threshold on the remaining time. For example, with a length of 0.5 and a threshold of 0.2,
    /// the first 0.3 s override movement with rotation, and the last 0.2 s are additive without
    /// rotation.
    /// </summary>
    [SerializeField]
    private float _becomeAdditiveTime;

    //Buffer.
    [SerializeField]
    private float _dodgeDelay;

    //References.
    private Actor_Input _input;

    private Actor_Movement _movement;

    private Actor_Attack _attack;

    private Actor_Camera _cameraOld;

    private Actor_Camera2 _camera;

    private Actor_Interaction _interaction;


    private Actor_Conversation _conversation;


    private Actor_HealthAndDeath _healthAndDeath;

    private Actor_DeathReset _deathReset;

    private Actor_Teleport _teleport;

    private Actor_CrystalBridge _crystalBridge;

    private Actor_CrystalShield _crystalShield;

    private Actor_FireShoot _fireShoot;

    private Actor_FlameBoost _flameBoost;

    private Actor_HeavyPickUp _heavyPickUp;

    private Actor_PushPull _pushPull;

    private Actor_Smashing _smashing;

    private Actor_FreeRunning _freeRunning;

    private Actor_Roar _roar;

    private Actor_Sniff _sniff;

    private Actor_Grapple _grapple;

    private Actor_Overload _overload;

    private Actor_RailGrind _railGrind;

    private Actor_SuperSpeed _superSpeed;

    private Actor_Transformation _transformation;


    //Status/Locomotion.
    public bool dodging { get; protected set; }

    public SecureEvent dodgeEvent { get; protected set; } = new SecureEvent();

    private bool _dodgeQueuedAfterAttack;


    //Movement.
    private MovementSource _dodgeMovementSource;

    //Rotation
    private RotationSource _dodgeRotationSource;


    /// <summary>
    /// Seconds left in the current dodge. While it is above zero, dodging is held true.
    /// </summary>
    private float _dodgeTimer;

    /// <summary>
    /// A horizontal unit vector fixed when the dodge starts. Later frames only rescale it.
    /// </summary>
    private Vector3 _dodgeDirection;

    //Cached references.
    private Transform _yawRotator;

    /// <summary>
    /// Counts up to a cap of 10 and is compared with _dodgeDelay. It starts at 0, so a positive
    /// delay also blocks dodging right after the behaviour starts.
    /// </summary>
    private float _timeSinceDodge;

    public override void AssignActorReferences(Actor newActor)
    {
        //Components.
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _attack = GetBehaviour<Actor_Attack>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _cameraOld = GetBehaviour<Actor_Camera>();
        _camera = GetBehaviour<Actor_Camera2>();
        _fireShoot = GetBehaviour<Actor_FireShoot>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
        _crystalShield = GetBehaviour<Actor_CrystalShield>();
        _flameBoost = GetBehaviour<Actor_FlameBoost>();
        _pushPull = GetBehaviour<Actor_PushPull>();
        _smashing = GetBehaviour<Actor_Smashing>();
        _freeRunning = GetBehaviour<Actor_FreeRunning>();
        _roar = GetBehaviour<Actor_Roar>();
        _sniff = GetBehaviour<Actor_Sniff>();
        _grapple = GetBehaviour<Actor_Grapple>();
        _overload = GetBehaviour<Actor_Overload>();
        _railGrind = GetBehaviour<Actor_RailGrind>();
        _superSpeed = GetBehaviour<Actor_SuperSpeed>();
        _transformation = GetBehaviour<Actor_Transformation>();

        // When both camera behaviours exist, the second camera's yaw rotator wins because it is
        // assigned last.
        if (_cameraOld != null)
        {
            _yawRotator = _cameraOld.yawRotator;
        }
        if (_camera != null)
        {
            _yawRotator = _camera.yawRotator;
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        //Input.
        if (_input != null)
        {
            if (_input.inputSystem_Character.dodge.onDown)
            {
                TryDodge();
            }
        }

        //Timing.
        _timeSinceDodge = Mathf.MoveTowards(_timeSinceDodge, 10f, Time.deltaTime);

        if (_dodgeTimer > 0f)
        {
            // Recomputed from the timer every frame, although Dodge also sets it at once.
            dodging = true;

            //Move.
            if (_dodgeMovementSource != null)
            {
                // Motion is computed before the decrement, so this frame reads the curve at the
                // time left at the start of the frame.
                _dodgeMovementSource.movement = CalculateDodgeMotion();

                //Decrement timer.
                _dodgeTimer -= Time.deltaTime;

                //Become additive upon meeting threshold.
                if (_dodgeTimer < _becomeAdditiveTime)
                {
                    // Once switched, the source stays additive for the rest of the dodge, and the
                    // rotation source is removed on the first frame past the threshold.
                    _dodgeMovementSource.motionType = MovementSource.MotionType.Additive;

                    if (_dodgeRotationSource != null)
                    {
                        _dodgeRotationSource.Destroy();
                        _dodgeRotationSource = null;
                    }
                }
            }
        }
        else
        {
            dodging = false;

            //Remove velocity source if it exists.
            if (_dodgeMovementSource != null)
            {
                // When the timer has run out, both sources are removed, so movement and rotation
                // groups hold no leftover dodge entries.
                _dodgeMovementSource.Destroy();
                _dodgeMovementSource = null;
            }

            if (_dodgeRotationSource != null)
            {
                _dodgeRotationSource.Destroy();
                _dodgeRotationSource = null;
            }
        }




        //Dodge after attack sequence.
        if (_dodgeQueuedAfterAttack == true)
        {
            // The queued dodge waits for the attack to end, then goes through TryDodge and
            // CanDodge again.
            if (_attack != null)
            {
                if (_attack.attacking == false)
                {
                    _dodgeQueuedAfterAttack = false;

                    TryDodge();
                }
            }
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        // Both sources are destroyed on termination, so an interrupted dodge leaves nothing
        // registered.
        if (_dodgeMovementSource != null)
        {
            _dodgeMovementSource.Destroy();
            _dodgeMovementSource = null;
        }

        if (_dodgeRotationSource != null)
        {
            _dodgeRotationSource.Destroy();
            _dodgeRotationSource = null;
        }
    }

    /// <summary>
    /// Attempts to dodge actor.
    /// </summary>
    public void TryDodge()
    {
        //Potential dodge.
        if (CanDodge() == true)
        {
            //Save dodge for after the current attack finishes. If no attack, then just dodge.
            if (_attack != null)
            {
                // CanDodge has already passed at this point, but the queued attempt is checked
                // again later.
                if (_attack.attacking == true)
                {
                    _dodgeQueuedAfterAttack = true;

                    return;
                }
            }

            //Dodging immediately.
            Dodge();
        }
    }

    /// <summary>
    /// Determines whether actor can dodge.
    /// </summary>
    /// <returns> Returns true if actor can dodge. Otherwise, returns false. </returns>
    public bool CanDodge()
    {
        //Dodge delay.
        if (_timeSinceDodge < _dodgeDelay)
        {
            // For example, with a delay of 0.3 s, an attempt 0.2 s after the last dodge started is
            // refused here.
            return false;
        }

        // The checks run in order and the first blocking state returns false. A missing behaviour
        // never blocks, so an actor with none of them is limited only by the delay and cutscenes.
        if (_healthAndDeath != null)
        {
            //Cannot dodge when dead.
            if (_healthAndDeath.dead == true)
            {
                return false;
            }

            //Cannot dodge while staggering.
            if (_healthAndDeath.staggering == true)
            {
                return false;
            }
        }

        //Cannot dodge while in certain states.
        if (_grapple != null)
        {
            if (_grapple.grappling == true)
            {
                return false;
            }
        }



        //Cannot dodge while in certain behaviours.
        if (_interaction != null)
        {
            if (_interaction.interacting == true)
            {
                return false;
            }
        }



        if (_conversation != null)
        {
            if (_conversation.gameplayStopped == true)
            {
                return false;
            }
        }

        if (_movement != null)
        {
            // Only a grounded actor can dodge.
            if (_movement.IsGrounded() == false)
            {
                return false;
            }
        }
        if (_deathReset != null)
        {
            if (_deathReset.downed == true)
            {
                return false;
            }
        }
        if (_teleport != null)
        {
            if (_teleport.teleporting == true)
            {
                return false;
            }
        }
        if (_crystalBridge != null)
        {
            if (_crystalBridge.bridgeState != Actor_CrystalBridge.BridgeState.None)
            {
                return false;
            }
        }
        if (_crystalShield != null)
        {
            if (_crystalShield.activatingShield == true)
            {
                return false;
            }
        }
        if (_flameBoost != null)
        {
            if (_flameBoost.boosting == true)
            {
                return false;
            }
        }
        if (_heavyPickUp != null)
        {
            if (_heavyPickUp.doingAnything == true)
            {
                return false;
            }
        }
        if (_pushPull != null)
        {
            if (_pushPull.grabbing == true)
            {
                return false;
            }
        }
        if (_smashing != null)
        {
            if (_smashing.smashing == true)
            {
                return false;
            }
        }
        if (_freeRunning != null)
        {
            if (_freeRunning.freeRunning == true)
            {
                return false;
            }
        }
        if (_roar != null)
        {
            if (_roar.roaring == true)
            {
                return false;
            }
        }
        if (_sniff != null)
        {
            if (_sniff.sniffAnimationPlaying == true || _sniff.digging == true)
            {
                return false;
            }
        }
        if (_grapple != null)
        {
            if (_grapple.grappling == true)
            {
                return false;
            }
        }
        if (_overload != null)
        {
            if (_overload.overloading == true)
            {
                return false;
            }
        }
        if (_railGrind != null)
        {
            if (_railGrind.grinding == true)
            {
                return false;
            }
        }
        if (_superSpeed != null)
        {
            if (_superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None)
            {
                return false;
            }
        }


        //Cannot dodge when in cutscenes.
        if (Cutscenes.inCutscene)
        {
            return false;
        }


        //Cannot dodge when recently shot.
        if (_fireShoot != null)
        {
            // Dodging stays blocked for half a second after shooting.
            if (_fireShoot.timeSinceShooting < 0.5f)
            {
                return false;
            }
        }

        //Cannot dodge while the transformation wheel is open.
        if (_transformation != null)
        {
            if (_transformation.selectionWheelOpen)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Dodges the actor.
    /// </summary>
    public void Dodge()
    {
        // Dodge does not call CanDodge, so direct callers skip every block.
        dodging = true;

        // The event fires before the new sources exist and before the timer is reset.
        dodgeEvent.Invoke();

        //Timer.
        _dodgeTimer = _dodgeLength;


        //Velocity sources.
        if (_dodgeMovementSource != null)
        {
            // Any running dodge's sources are destroyed first, so a new dodge replaces the old one
            // and does not stack on it.
            _dodgeMovementSource.Destroy();
            _dodgeMovementSource = null;
        }

        if (_dodgeRotationSource != null)
        {
            _dodgeRotationSource.Destroy();
            _dodgeRotationSource = null;
        }

        if (_movement != null)
        {
            //Calculate our initial velocity source.
            _dodgeDirection = CalculateDodgeDirection();

            // The direction is fixed before the first motion is computed, and with the timer equal
            // to the length the curve is read at 0. The yaw transform argument is null because the
            // direction is already in world space.
            _dodgeMovementSource = new MovementSource(CalculateDodgeMotion(), null, MovementPriorityLevel.Dodge, MovementSource.MotionType.Override, "Dodge");

            _movement.movementGroup.AddMovementSource(_dodgeMovementSource);


            //Turn the player to face the same direction as dodging.
            float headingAngle = Mathf.Atan2(_dodgeDirection.x, _dodgeDirection.z) * Mathf.Rad2Deg;

            // Atan2(x, z) gives the yaw in degrees with 0 along +z. For example, a direction of
            // (1, 0, 0) gives 90.
            _dodgeRotationSource = new RotationSource(headingAngle, RotationPriorityLevel.Dodge, "Dodge", 16f);

            _movement.yawRotationGroup.AddRotationSource(_dodgeRotationSource);

            //Align inputs yaw.
            _movement.AlignInputYaw(headingAngle);
        }

        //Reset timer.
        _timeSinceDodge = 0f;
    }

    private Vector3 CalculateDodgeMotion()
    {
        // The timer, running from _dodgeLength down to 0, is remapped to 0 through 1 to read the
        // curve. For example, with a length of 0.5 and 0.125 s left, the curve is read at 0.75.
        return _dodgeDirection * _dodgeForce * _dodgeCurve.Evaluate(Map.map(_dodgeTimer, _dodgeLength, 0f, 0f, 1f));
    }

    /// <summary>
    /// The stick is used when its magnitude is above 0.1, turned by the camera yaw; otherwise the
    /// actor's facing is used. The y part is zeroed and the result normalized, so dodge speed does
    /// not depend on stick tilt.
    /// </summary>
    private Vector3 CalculateDodgeDirection()
    {
        //Base on actor heading.
        Vector3 moveDirection = actor.transform.forward;

        //Override by stick if stick's not 0.
        if (_input.inputSystem_Character.moveAxis.axis.magnitude > 0.1f)
        {
            moveDirection = new Vector3(_input.inputSystem_Character.moveAxis.x, 0f, _input.inputSystem_Character.moveAxis.y);
            moveDirection = _yawRotator.TransformDirection(moveDirection);
        }

        moveDirection.y = 0f;

        return moveDirection.normalized;
    }
}
