/*
 * Drives a fighter's animator and a display mesh that is unparented from the actor and trails it.
 * AssignActorReferences hooks attack, dodge, ledge-grab and teleport events, and each handler sets
 * an animator trigger or snaps the mesh. Every frame, UpdateBehaviour advances the aggro and
 * attack timers, and those timers drive the CombatIdle float and the Attack layer weight. The same
 * update smooths tilt and applies the water speed multiplier. FixedUpdateBehaviour then moves the
 * mesh holder toward the actor with SmoothDamp and applies the actor's rotation plus the smoothed
 * pitch and roll, so teleports and snaps zero the shared velocity to stop old momentum from
 * carrying over.
 */
using PRIDETIX.Common;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Animations;

public class Actor_Animation_Fighter : Actor_Animation
{
    // General
    [SerializeField] protected Transform _meshHolder;

    // References
    protected Actor_Attack _attack;
    /// <summary>
    /// Every reference below is optional, and each use checks it for null first.
    /// </summary>
    protected Actor_Dodge _dodge;
    protected Actor_LedgeGrab _ledgeGrab;
    protected Actor_Teleport _teleport;
    protected Actor_Player _player;
    protected Actor_Water _water;

    // Attacking
    protected int _attackIndex;

    // Combat
    protected float _timeSinceAttacking;
    protected float _timeSinceAggro;

    // Position
    protected Vector3 _positionVelocity;

    // Tilt
    protected float _targetRoll;
    /// <summary>
    /// Set* writes the target values, UpdateBehaviour lerps the current values toward them, and
    /// RotateMesh applies the current values.
    /// </summary>
    protected float _currentRoll;
    protected float _targetPitch;
    protected float _currentPitch;



    // Animation weight blending for the attack layer
    private float _attackBlendValue;
    /// <summary>
    /// SmoothDamp velocity for the Attack layer weight.
    /// </summary>
    private float _attackBlendVelocity;

    // Initializing

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        // Assigning Behaviour References
        _attack = GetBehaviour<Actor_Attack>();
        _dodge = GetBehaviour<Actor_Dodge>();
        _ledgeGrab = GetBehaviour<Actor_LedgeGrab>();
        _teleport = GetBehaviour<Actor_Teleport>();

        _player = GetBehaviour<Actor_Player>();
        _water = GetBehaviour<Actor_Water>();

        // Event Handling
        if (_attack != null)
        {
            // Listeners are only added for behaviours this actor actually has.
            _attack.attackStartEvent.AddListener(PlayAttack);
            _attack.attackCancelEvent.AddListener(CancelAttack);
        }

        if (_dodge != null)
        {
            _dodge.dodgeEvent.AddListener(PlayDodge);
        }

        if (_ledgeGrab != null)
        {
            _ledgeGrab.ledgeGrabEvent.AddListener(PlayLedgeGrab);
            _ledgeGrab.hopUpEvent.AddListener(PlayHopUp);
            _ledgeGrab.landEvent.AddListener(PlayLandAfterLedgeGrab);
        }

        if (_teleport != null)
        {
            _teleport.teleportEndEvent.AddListener(TeleportReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // Detach the mesh from the actor, so that its motion can be smoothed
        _meshHolder.parent = null;



        // Starting both timers at 100 keeps them above every threshold; MoveTowards then lowers
        // them toward 10, which still leaves the fighter out of combat idle.
        _timeSinceAttacking = 100f;
        _timeSinceAggro = 100f;
    }

    // Updating

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Checking For Aggro
        if (_player != null && _player.HasAggro())
        {
            _timeSinceAggro = 0f;
        }
        else
        {
            // From values below 10 this counts up one second per second; from the initial 100 it
            // counts down to 10.
            _timeSinceAggro = Mathf.MoveTowards(_timeSinceAggro, 10f, Time.deltaTime);
        }

        // Checking if Attacking
        if (_attack != null && _attack.attacking)
        {
            _timeSinceAttacking = 0f;
        }
        else
        {
            _timeSinceAttacking = Mathf.MoveTowards(_timeSinceAttacking, 10f, Time.deltaTime);

            // Once 0.666 seconds pass with no attack, the CancelAttack trigger is set, and it is
            // set again every later frame while not attacking.
            if (_timeSinceAttacking > 0.666f)
            {
                CancelAttack();
            }
        }



        // Smoothing Tilt
        _currentRoll = Mathf.Lerp(_currentRoll, _targetRoll, Time.deltaTime * 10f);
        // The lerp factor is frame-rate dependent; at 60 fps, deltaTime*10 is about 0.17, closing
        // roughly a sixth of the gap each frame.
        _currentPitch = Mathf.Lerp(_currentPitch, _targetPitch, Time.deltaTime * 10f);
        


        // Combat Idle
        if (_timeSinceAttacking > 3f && _timeSinceAggro > 3f)
        {
            // Combat idle fades out only after both timers pass 3 seconds, and it fades out slower
            // (rate 4) than it fades in (rate 10).
            _animator.SetFloat("CombatIdle", Mathf.Lerp(_animator.GetFloat("CombatIdle"), 0f, Time.deltaTime * 4f));
        }
        else
        {
            _animator.SetFloat("CombatIdle", Mathf.Lerp(_animator.GetFloat("CombatIdle"), 1f, Time.deltaTime * 10f));
        }



        // Attack layer weight
        if (_timeSinceAttacking < 0.05f)
        {
            // The timer is 0 on every attacking frame, so the weight rises quickly to 1 during an
            // attack (0.025 s smooth time) and eases back to 0 over 0.15 s afterwards.
            _attackBlendValue = Mathf.SmoothDamp(_attackBlendValue, 1f, ref _attackBlendVelocity, 0.025f);
        }
        else
        {
            _attackBlendValue = Mathf.SmoothDamp(_attackBlendValue, 0f, ref _attackBlendVelocity, 0.15f);
        }

        _animator.SetLayerWeight("Attack", _attackBlendValue);


        // Water slows our move speed
        if (_water != null && _water.inWater)
        {
            // In water, the water's waterThiccness value replaces the normal multiplier of 1.
            _animator.SetFloat("MoveSpeedMultiplier", _water.waterThiccness);
        }
        else
        {
            _animator.SetFloat("MoveSpeedMultiplier", 1f);
        }

        UpdateMeshDisplay();
    }

    private void UpdateMeshDisplay()
    {
        // Only non-lead players are affected, and the lead player's state is read from players[0].
        if (_player != null)
        {
            if (!_player.isLeadPlayer)
            {
                // Non-lead players are hidden while the lead player's gameplay is stopped
                bool displayMesh = true;

                // The Count check guards against an empty player list before indexing.
                if (Actor_Player.players.Count > 0 && Actor_Player.players[0].GetBehaviour<Actor_Conversation>().gameplayStopped)
                {
                    displayMesh = false;
                }

                _meshHolder.gameObject.SetActive(displayMesh);

                if (!displayMesh)
                {
                    // Disable input for a few frames, to prevent accidental actions
                    Actor_Input input = actor.GetBehaviour<Actor_Input>();

                    if (input != null)
                    {
                        // This runs on every frame the mesh is hidden, so the five-frame request
                        // keeps being repeated for the whole stop.
                        input.DisableCharacterInputForFrames(5);
                        input.DisableMenuInputForFrames(5);
                    }
                }
            }
        }
    }

    // Fixed Updating

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        // Move Mesh
        MoveMesh();

        // Rotate Mesh
        RotateMesh();
    }

    /// <summary>
    /// Runs in FixedUpdate, so SmoothDamp is given fixedDeltaTime explicitly; the smooth time is
    /// 0.015 s on a moving platform against 0.05 s elsewhere, so the mesh lags the platform less.
    /// </summary>
    protected virtual void MoveMesh()
    {
        // Moving Platform Checks
        if (_movement != null)
        {
            // When on a moving platform, use a shorter smoothing time so the mesh follows closely
            if (_movement.customCharacterController.currentMovingPlatform != null)
            {
                _meshHolder.position = Vector3.SmoothDamp(_meshHolder.position, actor.transform.position, ref _positionVelocity, 0.015f, Mathf.Infinity, Time.fixedDeltaTime);

                return;
            }
        }

        _meshHolder.position = Vector3.SmoothDamp(_meshHolder.position, actor.transform.position, ref _positionVelocity, 0.05f, Mathf.Infinity, Time.fixedDeltaTime);
    }

    /// <summary>
    /// Places the mesh exactly on the actor and clears the velocity so the next SmoothDamp does not
    /// overshoot.
    /// </summary>
    public virtual void SnapMesh()
    {
        _meshHolder.position = actor.transform.position;
        _positionVelocity = Vector3.zero;
    }

    /// <summary>
    /// Offsets the mesh but keeps the velocity, so smoothing continues from the shifted spot.
    /// </summary>
    public virtual void ShiftMesh(Vector3 amount)
    {
        _meshHolder.position += amount;
    }

    /// <summary>
    /// Rotation is not smoothed: the actor's rotation is copied, then pitch about local X and roll
    /// about local Z are applied.
    /// </summary>
    protected virtual void RotateMesh()
    {
        _meshHolder.rotation = actor.transform.rotation;
        _meshHolder.Rotate(_currentPitch, 0f, _currentRoll, Space.Self);
    }

    // Terminating

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_meshHolder != null)
        {
            // Destroy the detached mesh holder
            Destroy(_meshHolder.gameObject);
        }
    }

    // Individual Tweaks
    public void SnapToActorPosition()
    {
        // Doubles the current smoothing velocity instead of snapping; for example, 2 m/s toward
        // the actor becomes 4 m/s, and a zero velocity stays zero.
        _positionVelocity *= 2f;
    }

    private void TeleportReceived()
    {
        _meshHolder.position = actor.transform.position;
        _positionVelocity = Vector3.zero;
    }

    private void TeleportToPositionReceived(GameEventInfo gameEventInfo)
    {
        // A null result leaves the mesh where it is.
        PositionData positionData = (PositionData)gameEventInfo.GetObject("Position");

        if (positionData != null)
        {
            _meshHolder.position = positionData.position;
            _positionVelocity = Vector3.zero;
        }
    }

    private void TeleportToObjectReceived(GameEventInfo gameEventInfo)
    {
        GameObject positionObject = null;

        // Accepts either a GameObject or a Transform under "PositionObject"; any other value
        // leaves the mesh unmoved.
        if (gameEventInfo.GetObject("PositionObject") is GameObject)
        {
            positionObject = (GameObject)gameEventInfo.GetObject("PositionObject");
        }
        else if (gameEventInfo.GetObject("PositionObject") is Transform)
        {
            positionObject = ((Transform)gameEventInfo.GetObject("PositionObject")).gameObject;
        }

        if (positionObject != null)
        {
            _meshHolder.position = positionObject.transform.position;
            _positionVelocity = Vector3.zero;
        }
    }

    // Tilt
    public void SetRoll(float roll, bool useSmoothing = true)
    {
        _targetRoll = roll;

        // Without smoothing, the current value jumps too, so RotateMesh shows it on the next fixed
        // step.
        if (!useSmoothing)
        {
            _currentRoll = roll;
        }
    }

    public void SetPitch(float pitch, bool useSmoothing = true)
    {
        _targetPitch = pitch;

        if (!useSmoothing)
        {
            _currentPitch = pitch;
        }
    }



    // Events

    protected override void PlayJump()
    {
        // Speed up the mesh catching up with the actor
        SnapToActorPosition();

        base.PlayJump();
    }

    protected override void PlayLand()
    {
        if (_ledgeGrab != null)
        {
            // While grabbing, the method returns before both the snap and the base land animation.
            if (_ledgeGrab.grabbing)
            {
                // Prevent jump land animation if ledge grabbing
                return;
            }
        }

        // Speed up the mesh catching up with the actor
        SnapToActorPosition();

        base.PlayLand();
    }

    protected virtual void PlayAttack(Attack attack)
    {
        if (_attackIndex == 0) _attackIndex = 1;
        else if (_attackIndex == 1) _attackIndex = 2;
        else _attackIndex = 0;

        // Writes this attack's clip into the override slot matching the new index; for example,
        // index 2 goes to Attack_Base2, and AttackIndex tells the animator which slot to play.
        _aoc[$"Attack_Base{_attackIndex}"] = attack.characterAnimation;

        _animator.SetInteger("AttackIndex", _attackIndex);
        _animator.SetTrigger("Attack");



    }

    protected virtual void CancelAttack()
    {
        _animator.SetTrigger("CancelAttack");
    }

    protected virtual void PlayDodge()
    {
        _animator.SetTrigger("Dodge");
    }

    protected virtual void PlayLedgeGrab()
    {
        _animator.SetTrigger("LedgeGrab");
    }

    protected virtual void PlayHopUp()
    {
        _animator.SetTrigger("HopUp");
    }

    protected virtual void PlayLandAfterLedgeGrab()
    {
        // Sets the Land trigger directly, bypassing PlayLand's grab check and snap.
        _animator.SetTrigger("Land");
    }
}
