/*
 * Runs a button-mashing interaction with Smashable objects. When idle, each update picks a
 * Smashable on the Smashable layer within _radius, shows a start prompt when CanSmash passes, and
 * on the ability-2 press calls BeginSmashing, which records the start pose and blends in a fixed
 * camera. While smashing, override movement and rotation sources hold the actor while it is moved
 * onto the smashable's player position over 0.333 seconds. After that, each jump press counts a
 * hit and dodge cancels; reaching the needed hits triggers SMASH half a second later and an exit
 * after a camera hold. CancelSmashing is the shared exit, and death, teleport, tether and mission
 * events also clear sources, prompts and the camera.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;

public class Actor_Smashing : ActorBehaviour {
    public SecureEvent smashBeginEvent { get; private set; } = new SecureEvent();
    public SecureEvent smashSmashEvent { get; private set; } = new SecureEvent();
    public SecureEvent smashHitEvent { get; private set; } = new SecureEvent();
    public SecureEvent smashCancelEvent { get; private set; } = new SecureEvent();

    public Smashable currentSmashable { get; private set; }
    public bool smashing => currentSmashable != null;
    /// <summary>
    /// Maps _smashHits from the range 0 to _smashHitsNeeded onto 0 to 1.
    /// </summary>
    public float smashAmount => ExtraMath.Map(_smashHits, 0f, _smashHitsNeeded, 0f, 1f);

    // Cached references
    private Actor_Movement _movement;
    private Actor_Input _input;
    private Actor_Dodge _dodge;
    private Actor_Attack _attack;
    private Actor_ButtonPrompt _buttonPrompt;
    private Actor_Camera2 _camera2;
    private Actor_Transformation _transformation;
    private Actor_Conversation _conversation;
    private Actor_HealthAndDeath _healthAndDeath;
    private Actor_DeathReset _deathReset;
    private Actor_Teleport _teleport;
    private Actor_HeavyPickUp _heavyPickUp;
    private Actor_PushPull _pushPull;
    private Actor_Interaction _interaction;
    private Actor_MultiplayerTether _multiplayerTether;

    private MovementSource _movementSource;
    private RotationSource _rotationSource;

    /// <summary>
    /// Radius of the idle search sphere, also drawn by the gizmo.
    /// </summary>
    [SerializeField] private float _radius = 1f;
    private Smashable _hoverSmashable;
    private ButtonPrompt _beginButtonPrompt;
    private ButtonPrompt _smashButtonPrompt;
    /// <summary>
    /// Counts up, capped at 100, while smashing, and is zeroed whenever idle. It drives the 0.333
    /// second approach and gates hit counting.
    /// </summary>
    private float _timeSmashing;
    private Vector3 _startPosition;
    private float _startRotation;
    /// <summary>
    /// Jump presses needed; the press that reaches this count fires smashSmashEvent.
    /// </summary>
    private int _smashHitsNeeded = 15;
    private int _smashHits;
    /// <summary>
    /// Starts counting only after all hits land: SMASH waits for 0.5 seconds and the exit for 1.25
    /// seconds plus the smashable's extraCameraHoldTime.
    /// </summary>
    private float _timeSinceSmash;
    /// <summary>
    /// Makes SMASH and the camera shake happen once per session; cleared when idle and on cancel.
    /// </summary>
    private bool _smashTriggered;

    private CameraSource _cameraSource;

    #region BEHAVIOUR
    public override void AssignActorReferences(Actor newActor) {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _attack = GetBehaviour<Actor_Attack>();
        _buttonPrompt = GetBehaviour<Actor_ButtonPrompt>();
        _camera2 = GetBehaviour<Actor_Camera2>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _pushPull = GetBehaviour<Actor_PushPull>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _multiplayerTether = GetBehaviour<Actor_MultiplayerTether>();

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
        
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionQuitReceived);
    }

    // Note: This is a good example of cleaning up properly. The behaviours checked for exist because of this one, and bad things happen if they're not properly objectcleaned on a death.
    private void DieReceived(DamageInfo damageInfo) {
        if(smashing) {
            CancelSmashing();
        }
        CleanMovementSources();
        CleanBeginButtonPrompt();
        CleanSmashButtonPrompt();
        // Clean up doodoo with camera

        if(_cameraSource != null) {
            _cameraSource.Destroy();
            _cameraSource = null;
        }
    }

    private void TeleportReceived() {
        if(smashing) {
            CancelSmashing();
        }
        CleanMovementSources();
        CleanBeginButtonPrompt();
        CleanSmashButtonPrompt();
        // Clean up doodoo with camera

        if(_cameraSource != null) {
            _cameraSource.Destroy();
            _cameraSource = null;
        }
    }

    private void MissionQuitReceived(MissionData missionData) {
        if(smashing) {
            CancelSmashing();
        }
        CleanMovementSources();
        CleanBeginButtonPrompt();
        CleanSmashButtonPrompt();
        // Clean up doodoo with camera

        if(_cameraSource != null) {
            _cameraSource.Destroy();
            _cameraSource = null;
        }
    }

    /// <summary>
    /// Resets the hit counters and stores the start pose that the approach blends from; _camera2
    /// must exist because it is used without a check. Movement and rotation sources are not made
    /// here but on the next update.
    /// </summary>
    public void BeginSmashing(Smashable smashable) {
        _startPosition = actor.transform.position;
        _startRotation = actor.transform.eulerAngles.y;
        _timeSinceSmash = 0f;
        _smashHits = 0;

        _cameraSource = new CameraSource(CameraPriorityLevel.Smashing, smashable.cameraPosition.position, smashable.cameraPosition.rotation, 60f, 0f, true, "Smashing");
        _camera2.AddCameraSource(_cameraSource);
        // Blends the smashable's camera in over 0.75 seconds with an ease-in-out curve.
        _cameraSource.TransitionIn(0.75f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));

        currentSmashable = smashable;
        currentSmashable.BeginSmashing();
        smashBeginEvent.Invoke();
    }

    private void CleanBeginButtonPrompt() {
        if(_beginButtonPrompt != null) {
            _beginButtonPrompt.Destroy();
            _beginButtonPrompt = null;
        }
    }

    private void CleanSmashButtonPrompt() {
        if(_smashButtonPrompt != null) {
            _smashButtonPrompt.Destroy();
            _smashButtonPrompt = null;
        }
    }

    public override void UpdateBehaviour() {
        base.UpdateBehaviour();

        if(smashing) {
            _timeSmashing = Mathf.MoveTowards(_timeSmashing, 100f, Time.deltaTime);

            // Sources are created lazily on the first smashing frame; the rotation source starts
            // at the current final yaw so the turn begins from where the actor faces.
            if(_movementSource == null) {
                _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Smashing, MovementSource.MotionType.Override, "Smashing");
                _movement.movementGroup.AddMovementSource(_movementSource);
            }
            if(_rotationSource == null) {
                _rotationSource = new RotationSource(_movement.yawRotationGroup.GetFinalRotation(), RotationPriorityLevel.Smashing, "Smashing", 0.1f);
                _movement.yawRotationGroup.AddRotationSource(_rotationSource);
            }
            _movement.AlignInputYaw(_rotationSource.rotation);

            // percent goes from 0 to 1 over the first 0.333 seconds. For example, at 0.1665
            // seconds the actor is halfway between _startPosition and playerPosition. Position
            // moves through the actor's Rigidbody.
            float percent = Mathf.Clamp01(ExtraMath.Map(_timeSmashing, 0f, 0.333f, 0f, 1f));
            Vector3 target = Vector3.Lerp(_startPosition, currentSmashable.playerPosition.position, percent);
            actor.GetComponent<Rigidbody>().MovePosition(target);
            _rotationSource.rotation = Mathf.LerpAngle(_startRotation, currentSmashable.playerPosition.eulerAngles.y, percent);
            
            // After the approach, the start prompt gives way to the jump prompt at the smashable's
            // smash prompt position.
            if(_timeSmashing > 0.333f) {
                CleanBeginButtonPrompt();
                if(_smashButtonPrompt == null) {
                    _smashButtonPrompt = new ButtonPrompt("Smashing", ButtonPromptPriorityLevel.Smashing, "Character.Jump", currentSmashable.smashButtonPromptPosition, true, false);
                    _buttonPrompt.AddButtonPrompt(_smashButtonPrompt);
                }
                else {
                    _smashButtonPrompt.UpdatePosition(currentSmashable.smashButtonPromptPosition);
                }

                // Dodge cancels only while hits remain; once the count is reached the sequence
                // can't be cancelled this way.
                if(_smashHits < _smashHitsNeeded) {
                    if(_input.inputSystem_Character.dodge.onDown) {
                        CancelSmashing();
                        return;
                    }
                    if(_input.inputSystem_Character.jump.onDown) {
                        _smashHits++;
                        smashHitEvent.Invoke();
                        if(_smashHits >= _smashHitsNeeded) {
                            smashSmashEvent.Invoke();
                        }
                    }
                }
                else {
                    // Capped at 100 like _timeSmashing.
                    _timeSinceSmash = Mathf.MoveTowards(_timeSinceSmash, 100f, Time.deltaTime);

                    // Fires only once per session, and only if the smashable isn't already
                    // Smashed, at least 0.5 seconds after the last needed hit.
                    if(currentSmashable.currentState != Smashable.SmashableState.Smashed && _timeSinceSmash > 0.5f && !_smashTriggered) {
                        _smashTriggered = true;
                        currentSmashable.SMASH();
                        _camera2.ShakeCamera(1f);
                    }
                }
            }

            // Checked on every smashing frame. For example, an extraCameraHoldTime of 0.5 ends the
            // session 1.75 seconds after the hits were reached, once the smashable reports
            // Smashed.
            if(currentSmashable.currentState == Smashable.SmashableState.Smashed && _timeSinceSmash > 1.25f + currentSmashable.extraCameraHoldTime) {
                CancelSmashing();
                return;
            }
        }
        else {
            // The idle branch fades out any leftover camera source, resets per-session state and
            // rescans.
            if(_cameraSource != null) {
                _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
                _cameraSource = null;
            }

            _timeSmashing = 0f;
            CleanSmashButtonPrompt();
            CleanMovementSources();
            _hoverSmashable = null;
            _smashTriggered = false;

            // The first Smashable found wins, not the nearest one.
            Collider[] cols = Physics.OverlapSphere(actor.transform.position, _radius, 1 << LayerMask.NameToLayer("Smashable"));
            foreach(Collider col in cols) {
                Smashable smashable = col.GetComponent<Smashable>();
                if(smashable != null) {
                    _hoverSmashable = smashable;
                    break;
                }
            }

            if(CanSmash()) {
                if(_beginButtonPrompt == null) {
                    _beginButtonPrompt = new ButtonPrompt("Start Smash", ButtonPromptPriorityLevel.Smashing, "Character.AlienAbility2", _hoverSmashable.startButtonPromptPosition, false, false);
                    _buttonPrompt.AddButtonPrompt(_beginButtonPrompt);
                } else {
                    _beginButtonPrompt.UpdatePosition(_hoverSmashable.startButtonPromptPosition);
                }

                // The press marks the prompt pressed before the session begins.
                if (_input.inputSystem_Character.alienAbility2.onDown) {
                    _beginButtonPrompt.ButtonPressed();
                    BeginSmashing(_hoverSmashable);
                }
            }

            // The start prompt is removed here only when nothing is in range.
            if(_hoverSmashable == null) {
                CleanBeginButtonPrompt();
            }
        }
    }

    /// <summary>
    /// Tells the smashable to cancel only while it is still in the Smashing state, so a Smashed
    /// object is left as it is. This is also the normal exit after a successful smash, so
    /// smashCancelEvent fires in both cases.
    /// </summary>
    private void CancelSmashing() {
        if(currentSmashable != null && currentSmashable.currentState == Smashable.SmashableState.Smashing) {
            currentSmashable.CancelSmashing();
        }
        _smashTriggered = false;
        currentSmashable = null;
        CleanMovementSources();
        CleanSmashButtonPrompt();
        CleanBeginButtonPrompt();

        if(_cameraSource != null) {
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            _cameraSource = null;
        }
        smashCancelEvent.Invoke();
    }

    /// <summary>
    /// Needs an Idle smashable in range and a grounded actor, and fails while any cached behaviour
    /// reports a blocking state, including holding a push-pull box. A missing behaviour skips its
    /// check.
    /// </summary>
    private bool CanSmash() {
        if(_hoverSmashable == null) {
            return false;
        }

        if(_hoverSmashable.currentState != Smashable.SmashableState.Idle) {
            return false;
        }

        if(_movement != null && !_movement.customCharacterController.grounded) {
            return false;
        }

        if(_dodge != null) {
            if(_dodge.dodging) {
                return false;
            }
        }

        if(_attack != null) {
            if(_attack.attacking) {
                return false;
            }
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

        if(_pushPull != null) {
            if(_pushPull.grabbing) {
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
        return true;
    }

    /// <summary>
    /// Destroys and nulls both sources; the idle branch calls it every frame, so it has to be
    /// repeatable.
    /// </summary>
    private void CleanMovementSources() {
        if(_movementSource != null) {
            _movementSource.Destroy();
            _movementSource = null;
        }

        if(_rotationSource != null) {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }

    /// <summary>
    /// Cancels any session, clears sources and prompts, and fades out a camera source that is still
    /// set.
    /// </summary>
    public override void TerminateBehaviour() {
        base.TerminateBehaviour();
        if(smashing) {
            CancelSmashing();
        }
        CleanMovementSources();
        CleanBeginButtonPrompt();
        CleanSmashButtonPrompt();

        if(_cameraSource != null) {
            _cameraSource.TransitionOut(0.5f, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
            _cameraSource = null;
        }
    }

    /// <summary>
    /// Draws the search radius in solid cyan while smashing and in faint cyan (alpha 0.2)
    /// otherwise.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if (smashing) {
            Gizmos.color = Color.cyan;
            DebugExtension.DrawCircle(transform.position, Vector3.up, Color.cyan, _radius);
        } else {
            Color dc = Color.cyan;
            dc.a = 0.2f;
            DebugExtension.DrawCircle(transform.position, Vector3.up, dc, _radius);
        }
    }
    #endregion
}
