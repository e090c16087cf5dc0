/*
 * Queues and runs an actor's attacks as prefab instances. TryAttack enqueues a prefab only when
 * CanAttack finds no blocking state among many optional behaviours. Each LateUpdate,
 * EvaluateAttackQueue starts the head entry once the time since the last start exceeds the running
 * attack's comboStartTime, or zero when idle. The queued prefab is instantiated under this
 * transform and announced through attackStartEvent. The running instance is turned to match
 * _yawRotator every LateUpdate, and it is cancelled explicitly or by damage when interruptible.
 * Through TryAttack, an airborne actor gets one attack until it is grounded again.
 */
using PRIDETIX.Common.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Actor_Attack : ActorBehaviour
{
    /// <summary>
    /// When true, any damage received cancels the current attack.
    /// </summary>
    [SerializeField] private bool _canBeInterrupted = true;

    /// <summary>
    /// AlignCurrentAttack reads this whenever an attack exists, so it needs to be assigned.
    /// </summary>
    [SerializeField] private Transform _yawRotator;

    // References
    protected Actor_HealthAndDeath _healthAndDeath;
    /// <summary>
    /// Optional behaviours; CanAttack skips any that are null.
    /// </summary>
    protected Actor_Input _input;
    protected Actor_Interaction _interaction;
    protected Actor_Conversation _conversation;
    protected Actor_Movement _movement;
    protected Actor_DeathReset _deathReset;
    protected Actor_Dodge _dodging;
    protected Actor_Teleport _teleport;
    protected Actor_CrystalBridge _crystalBridge;
    protected Actor_CrystalShield _crystalShield;
    protected Actor_FireShoot _fireShoot;
    protected Actor_FlameBoost _flameBoost;
    protected Actor_HeavyPickUp _heavyPickUp;
    protected Actor_PushPull _pushPull;
    protected Actor_Smashing _smashing;
    protected Actor_FreeRunning _freeRunning;
    protected Actor_Roar _roar;
    protected Actor_Sniff _sniff;
    protected Actor_Grapple _grapple;
    protected Actor_Overload _overload;
    protected Actor_RailGrind _railGrind;
    protected Actor_SuperSpeed _superSpeed;
    protected Actor_CellPhone _cellPhone;
    protected Actor_Transformation _transformation;

    public Attack currentAttack { get; protected set; }
    public float timeSinceAttackEnded { get; protected set; }
    /// <summary>
    /// True from StartAttack until the instance reports attackFinished or is cancelled.
    /// </summary>
    public bool attacking => currentAttack != null && !currentAttack.attackFinished;

    /// <summary>
    /// Prefabs waiting to start; at most one is dequeued per LateUpdate.
    /// </summary>
    protected Queue<AttackQueueElement> _attackQueue;
    /// <summary>
    /// Set after 0.1 s with an empty queue and no attack running; cleared whenever the queue holds
    /// entries.
    /// </summary>
    protected bool _attackReset;
    /// <summary>
    /// Seconds since the last StartAttack, moved toward 10.
    /// </summary>
    protected float _timeSinceAttack;
    /// <summary>
    /// Set when an attack is queued while airborne and cleared when grounded; CanAttack uses it to
    /// block a second airborne attack.
    /// </summary>
    protected bool _midAirAttacked;

    /// <summary>
    /// Seconds since a counted hit landed, moved toward 100.
    /// </summary>
    public float timeSinceAttackLanded = 100f;

    public AttackEvent attackStartEvent = new AttackEvent();
    public SecureEvent attackCancelEvent = new SecureEvent();
    public EnableableValue canCombo { get; private set; } = new EnableableValue();

    public DamageInfoEvent attackLandedEvent { get; private set; } = new DamageInfoEvent();

    public Transform yawRotator => _yawRotator;

    // Initializing

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _input = GetBehaviour<Actor_Input>();
        _healthAndDeath = GetBehaviour<Actor_HealthAndDeath>();
        _interaction = GetBehaviour<Actor_Interaction>();
        _conversation = GetBehaviour<Actor_Conversation>();
        _movement = GetBehaviour<Actor_Movement>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _dodging = GetBehaviour<Actor_Dodge>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _crystalBridge = GetBehaviour<Actor_CrystalBridge>();
        _crystalShield = GetBehaviour<Actor_CrystalShield>();
        _fireShoot = GetBehaviour<Actor_FireShoot>();
        _flameBoost = GetBehaviour<Actor_FlameBoost>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _pushPull = GetBehaviour<Actor_PushPull>();
        _smashing = GetBehaviour<Actor_Smashing>();
        _freeRunning = GetBehaviour<Actor_FreeRunning>();
        _roar = GetBehaviour<Actor_Roar>();
        _sniff = GetBehaviour<Actor_Sniff>();
        _grapple = GetBehaviour<Actor_Grapple>();
        _overload = GetBehaviour<Actor_Overload>();
        _railGrind = GetBehaviour<Actor_RailGrind>();
        _superSpeed = GetBehaviour<Actor_SuperSpeed>();
        _cellPhone = GetBehaviour<Actor_CellPhone>();
        _transformation = GetBehaviour<Actor_Transformation>();

        if (_healthAndDeath != null)
        {
            // Damage is routed to DamageReceived for interruption.
            _healthAndDeath.damageEvent.AddListener(DamageReceived);
        }
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // The queue is only created here, so TryAttack and AddAttackToQueue need
        // InitializeBehaviour to have run first.
        _attackQueue = new Queue<AttackQueueElement>();

        attackLandedEvent.AddListener(AttackLandedReceived);
    }





    // Updating
    public override void LateUpdateBehaviour()
    {
        base.LateUpdateBehaviour();

        // The queue is evaluated before alignment, so an attack started this frame is rotated in
        // the same frame.
        EvaluateAttackQueue();
        AlignCurrentAttack();

        if (_movement != null && _movement.IsGrounded())
        {
            _midAirAttacked = false;
        }

        timeSinceAttackLanded = Mathf.MoveTowards(timeSinceAttackLanded, 100f, Time.deltaTime);
    }

    private void AttackLandedReceived(DamageInfo damageInfo)
    {
        // Hits within 0.5 s of a counted landing are ignored; for hits at 0, 0.3 and 0.6 s, the
        // 0.3 hit leaves the timer alone and the 0.6 hit resets it.
        if (timeSinceAttackLanded > 0.5f)
        {
            timeSinceAttackLanded = 0f;
        }
    }

    // Attacking
    protected virtual bool CanAttack()
    {
        // Returns false on the first blocking state found.
        if (_healthAndDeath != null)
        {
            if (_healthAndDeath.dead) return false;
            if (_healthAndDeath.staggering) return false;
        }

        if (_grapple != null)
        {
            if (_grapple.grappling) return false;
        }

        if (_interaction != null)
        {
            if (_interaction.interacting) return false;
        }

        if (_conversation != null)
        {
            if (_conversation.gameplayStopped) return false;
        }

        if (_movement != null)
        {
            // Blocks only a second airborne attack, because _midAirAttacked is set when the first
            // one is queued.
            if (!_movement.IsGrounded() && _midAirAttacked) return false;
        }

        if (_deathReset != null)
        {
            if (_deathReset.downed) return false;
        }

        if (_dodging != null)
        {
            if (_dodging.dodging) return false;
        }

        if (_teleport != null)
        {
            if (_teleport.teleporting) return false;
        }

        if (_crystalBridge != null)
        {
            if (_crystalBridge.bridgeState != Actor_CrystalBridge.BridgeState.None) return false;
        }

        if (_crystalShield != null)
        {
            if (_crystalShield.activatingShield) return false;
        }

        if (_fireShoot != null)
        {
            // Attacks stay blocked for half a second after shooting.
            if (_fireShoot.timeSinceShooting < 0.5f) return false;
        }

        if (_flameBoost != null)
        {
            if (_flameBoost.boosting) return false;
        }

        if (_heavyPickUp != null)
        {
            if (_heavyPickUp.doingAnything) return false;
        }

        if (_pushPull != null)
        {
            if (_pushPull.grabbing) return false;
        }

        if (_smashing != null)
        {
            if (_smashing.smashing) return false;
        }

        if (_freeRunning != null)
        {
            if (_freeRunning.freeRunning) return false;
        }

        if (_roar != null)
        {
            if (_roar.roaring) return false;
        }

        if (_sniff != null)
        {
            if (_sniff.sniffAnimationPlaying || _sniff.digging) return false;
        }

        if (_grapple != null)
        {
            if (_grapple.grappling) return false;
        }

        if (_overload != null)
        {
            if (_overload.overloading) return false;
        }

        if (_railGrind != null)
        {
            if (_railGrind.grinding) return false;
        }

        if (_superSpeed != null)
        {
            if (_superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None) return false;
        }

        if (_cellPhone != null)
        {
            if (_cellPhone.cellPhoneRinging) return false;
        }

        if (_transformation != null)
        {
            if (_transformation.selectionWheelOpen) return false;
        }

        // The static pause flag is checked last.
        if (PauseReceiver.paused)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns whether the attack was queued, not whether it has started.
    /// </summary>
    public bool TryAttack(Attack attackPrefab)
    {
        if (CanAttack())
        {
            AddAttackToQueue(attackPrefab);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Public and skips CanAttack, so callers of this method bypass every blocking check.
    /// </summary>
    public void AddAttackToQueue(Attack newAttackPrefab)
    {
        if (_movement != null && !_movement.IsGrounded())
        {
            _midAirAttacked = true;
        }

        _attackQueue.Enqueue(new AttackQueueElement()
        {
            attackPrefab = newAttackPrefab
        });
    }

    /// <summary>
    /// With an attack running whose comboStartTime is 0.4, a queued entry waits until
    /// _timeSinceAttack exceeds 0.4. When idle, the threshold is 0, so an entry starts on the first
    /// frame with any time elapsed.
    /// </summary>
    private void EvaluateAttackQueue()
    {
        if (_attackQueue.Count > 0)
        {
            AttackQueueElement attackQueueElement = _attackQueue.Peek();

            float startTime = 0f;

            if (attacking)
            {
                startTime = currentAttack.comboStartTime;
            }

            if (_timeSinceAttack > startTime)
            {
                attackQueueElement = _attackQueue.Dequeue();

                StartAttack(attackQueueElement.attackPrefab);
            }

            // While anything is queued, the end timer stays at 0 and the reset flag is cleared.
            timeSinceAttackEnded = 0f;
            _attackReset = false;
        }
        else if (!attacking)
        {
            // Counts only when the queue is empty and no attack is running.
            timeSinceAttackEnded += Time.deltaTime;

            if (timeSinceAttackEnded > 0.1f && !_attackReset)
            {
                _attackReset = true;
            }
        }

        _timeSinceAttack = Mathf.MoveTowards(_timeSinceAttack, 10f, Time.deltaTime);
    }

    public void StartAttack(Attack attackPrefab)
    {
        // Clearing this first means currentAttack is null, and attacking is false, while
        // attackStartEvent listeners run.
        if (currentAttack != null)
        {
            currentAttack = null;
        }

        // Spawned as a child of this actor with a zeroed local pose, so it starts at the actor's
        // origin.
        Attack attackInstance = Instantiate(attackPrefab, transform);

        attackInstance.transform.localPosition = Vector3.zero;
        attackInstance.transform.localRotation = Quaternion.identity;

        attackInstance.PlayAttack(actor);

        attackStartEvent.Invoke(attackInstance);

        currentAttack = attackInstance;

        // Restarts the combo clock used by EvaluateAttackQueue.
        _timeSinceAttack = 0f;
    }

    /// <summary>
    /// Terminates the given instance and clears currentAttack, even if a different instance was
    /// passed; queued entries are kept.
    /// </summary>
    public void CancelAttack(Attack attackInstance)
    {
        attackInstance.TerminateAttack();

        currentAttack = null;

        attackCancelEvent.Invoke();
    }

    public void CancelCurrentAttack()
    {
        // Does nothing when no attack is running.
        if (currentAttack != null)
        {
            CancelAttack(currentAttack);
        }
    }

    private void AlignCurrentAttack()
    {
        if (currentAttack != null)
        {
            currentAttack.transform.rotation = _yawRotator.rotation;
        }
    }

    private void DamageReceived(DamageInfo damageInfo)
    {
        // When interruption is disabled, damage leaves the attack running.
        if (_canBeInterrupted)
        {
            CancelCurrentAttack();
        }
    }

    /// <summary>
    /// Wrapper stored in the queue, holding the prefab to instantiate when its turn comes.
    /// </summary>
    public class AttackQueueElement
    {
        public Attack attackPrefab;
    }
}
