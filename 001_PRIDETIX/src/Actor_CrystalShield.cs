/*
 * Lets the player raise a crystal shield by pressing ability 2. When CanActivateShield passes, a
 * 0.75 s coroutine breaks any earlier shield and raises activateShieldEvent. It then holds the
 * actor with zero-motion, fixed-yaw and gravity-freeze sources, spawns the shield prefab, and
 * afterwards aligns the input yaw and removes those sources. _timeSinceActivateShield enforces a
 * 1.5 s cooldown between activations. A transformation or termination breaks the current shield,
 * and termination also stops the coroutine and clears the sources.
 */
using PRIDETIX.Common.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Actor_CrystalShield : ActorBehaviour
{
    [SerializeField] GameObject _shieldPrefab = null;
    [SerializeField] Transform _spawnPosition = null;

    Actor_Movement _movement;
    Actor_Input _input;
    Actor_Wind _wind;
    Actor_Transformation _transformation;
    Actor_Conversation _conversation;
    Actor_HealthAndDeath _healthAndDeath;
    Actor_DeathReset _deathReset;
    Actor_Dodge _dodge;
    Actor_Teleport _teleport;
    Actor_CrystalBridge _crystalBridge;
    Actor_Interaction _interaction;
    Actor_Attack _attack;

    MovementSource _movementSource;
    GravityFreeze _gravityFreeze;
    RotationSource _rotationSource;

    /// <summary>
    /// Non-null only while the activation coroutine runs; activatingShield reads it.
    /// </summary>
    IEnumerator _activateShieldRoutine;

    /// <summary>
    /// Seconds since the last activation, capped at 10; starting at 10 lets the first press pass
    /// the 1.5 s cooldown.
    /// </summary>
    float _timeSinceActivateShield;

    /// <summary>
    /// Set when a shield spawns, and cleared when a new activation breaks it.
    /// </summary>
    public CrystalShield currentShield { get; private set; }

    public bool activatingShield => _activateShieldRoutine != null;
    public bool shieldActive => currentShield != null;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();
        _input = GetBehaviour<Actor_Input>();
        _wind = GetBehaviour<Actor_Wind>();
        _transformation = GetBehaviour<Actor_Transformation>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _attack = GetBehaviour<Actor_Attack>();

        if (_transformation != null)
        {
            _transformation.transformationEvent.AddListener(TransformReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        _timeSinceActivateShield = 10f;
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (shieldActive)
        {
            currentShield.BreakShield();
        }

        // Stopping the coroutine skips its own cleanup, so ClearMovementSources below removes the
        // sources it added; nulling the field ends activatingShield.
        if (_activateShieldRoutine != null)
        {
            StopCoroutine(_activateShieldRoutine);
            _activateShieldRoutine = null;
        }

        ClearMovementSources();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Counts up in scaled time, so after an activation at 0 s the next one is allowed once 1.5
        // s of game time have passed.
        _timeSinceActivateShield = Mathf.MoveTowards(_timeSinceActivateShield, 10f, Time.deltaTime);

        if (_input != null)
        {
            if (_input.inputSystem_Character.alienAbility2.onDown)
            {
                if (CanActivateShield())
                {
                    ActivateShield();
                }
            }
        }
    }

    /// <summary>
    /// Returns false for any blocking state, and a missing behaviour skips its check; with no
    /// movement behaviour the grounding rule is skipped entirely.
    /// </summary>
    bool CanActivateShield()
    {
        if (_movement != null)
        {
            if (_movement.IsGrounded())
            {
                if (shieldActive)
                {
                    if (_movement.customCharacterController != null)
                    {
                        // A new shield can't be raised while standing on the current shield's own
                        // colliders; with a shield out but standing elsewhere, activation is
                        // allowed and breaks the old shield.
                        if (currentShield.colliders.Contains(_movement.customCharacterController.groundedObject))
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
        }

        if (activatingShield)
        {
            return false;
        }

        // The 0.75 s routine counts toward this wait, because the timer resets when the routine
        // starts.
        if (_timeSinceActivateShield < 1.5f)
        {
            return false;
        }

        if (_transformation != null)
        {
            if (_transformation.selectionWheelOpen)
            {
                return false;
            }
        }

        if (_conversation != null)
        {
            if (_conversation.gameplayStopped)
            {
                return false;
            }
        }

        if (_healthAndDeath != null)
        {
            if (_healthAndDeath.dead)
            {
                return false;
            }
        }

        if (_deathReset != null)
        {
            if (_deathReset.downed)
            {
                return false;
            }
        }

        if (_dodge != null)
        {
            if (_dodge.dodging)
            {
                return false;
            }
        }

        if (_teleport != null)
        {
            if (_teleport.teleporting)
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

        if (_interaction != null)
        {
            if (_interaction.interacting)
            {
                return false;
            }
        }

        if (_attack != null)
        {
            if (_attack.attacking)
            {
                return false;
            }
        }

        return true;
    }

    void ActivateShield()
    {
        // Repeats the checks, so this method stays gated even when called without
        // UpdateBehaviour's check.
        if (CanActivateShield())
        {
            _activateShieldRoutine = ActivateShieldRoutine();
            StartCoroutine(_activateShieldRoutine);
        }
    }

    IEnumerator ActivateShieldRoutine()
    {
        // Drops any sources left from an earlier activation before new ones replace the fields.
        ClearMovementSources();

        _timeSinceActivateShield = 0f;

        if (shieldActive)
        {
            currentShield.BreakShield();
            currentShield = null;
        }

        activateShieldEvent.Invoke();

        // Zero-motion override movement, the current yaw held with speed 16, and a gravity freeze
        // hold the actor while the shield forms; they are registered only when a movement
        // behaviour exists.
        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.CrystalShield, MovementSource.MotionType.Override, "Crystal Shield");
        _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.CrystalShield, "Crystal Shield", 16f);
        _gravityFreeze = new GravityFreeze("Crystal Shield");

        if (_movement != null)
        {
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
            _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
        }

        // Spawn shield
        var shieldObject = Instantiate(_shieldPrefab, _spawnPosition.position, _spawnPosition.rotation);
        // The prefab must carry a CrystalShield component; otherwise currentShield stays null and
        // shieldActive reads false.
        currentShield = shieldObject.GetComponent<CrystalShield>();

        yield return new WaitForSeconds(0.75f);

        // Passes the held yaw to AlignInputYaw before the rotation source is destroyed below.
        if (_movement != null && _rotationSource != null)
        {
            _movement.AlignInputYaw(_rotationSource.rotation);
        }

        ClearMovementSources();

        // Clearing the field ends activatingShield and lets CanActivateShield pass again.
        _activateShieldRoutine = null;
    }

    /// <summary>
    /// Destroys each source that exists and nulls its field, so a second call does nothing.
    /// </summary>
    void ClearMovementSources()
    {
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
    /// Any transformation breaks the active shield.
    /// </summary>
    void TransformReceived(Transformation transformation)
    {
        if (shieldActive)
        {
            currentShield.BreakShield();
        }
    }

    /// <summary>
    /// Raised at the start of each activation, before the shield spawns; Actor_VO_Diamondhead
    /// listens for it.
    /// </summary>
    public SecureEvent activateShieldEvent { get; private set; } = new SecureEvent();
}
