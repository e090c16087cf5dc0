/*
 * A press of the second ability starts one coroutine that covers both phases. It holds the actor
 * in place and fixes its heading for _roarDuration, then releases movement and sets enraged for
 * _rageDuration. CancelRoar or termination stops the coroutine in either phase and frees any held
 * sources.
 */
using System.Collections;
using UnityEngine;
using PRIDETIX.Common.Utility;

/// <summary>
/// Rath's roar: the second ability button roars on the spot, holding the actor still, then leaves
/// it enraged for a while, during which its hurtboxes deal damageMultiplier times the damage.
/// </summary>
public class Actor_Roar : ActorBehaviour
{
    [SerializeField] private float _roarDuration = 1.5f;
    [SerializeField] private float _rageDuration = 10f;
    [SerializeField] private float _damageMultiplier = 1.5f;

    private Actor_Input _input;
    private Actor_Movement _movement;
    private MovementSource _movementSource;
    private RotationSource _rotationSource;
    /// <summary>
    /// The running roar-and-rage coroutine, kept so CancelRoar can stop it. It is null when neither
    /// phase is running.
    /// </summary>
    private IEnumerator _roarRoutine;

    public bool roaring { get; private set; }
    public bool enraged { get; private set; }
    public float damageMultiplier { get { return _damageMultiplier; } }

    public SecureEvent roarEvent { get; private set; } = new SecureEvent();
    public SecureEvent cancelRoarEvent { get; private set; } = new SecureEvent();

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input != null && _input.inputSystem_Character.alienAbility2.onDown && CanRoar())
        {
            Roar();
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        CancelRoar();
    }

    /// <summary>
    /// Only from the ground, and not while already roaring or enraged.
    /// </summary>
    public bool CanRoar()
    {
        // Rage blocks a roar too. With the defaults, a new roar is possible only 1.5 + 10 = 11.5
        // seconds after the last one began.
        if (roaring || enraged)
        {
            return false;
        }

        // Without a movement behaviour, the ground check is skipped.
        return _movement == null || _movement.IsGrounded();
    }

    public void Roar()
    {
        // Roar does not check CanRoar itself; the update checks it before calling.
        _roarRoutine = RoarRoutine();
        StartCoroutine(_roarRoutine);
    }

    /// <summary>
    /// Stops a roar in progress and any rage; cancelRoarEvent is sent only if the roar itself was cut.
    /// </summary>
    public void CancelRoar()
    {
        if (_roarRoutine != null)
        {
            StopCoroutine(_roarRoutine);
            _roarRoutine = null;
        }

        // Read before the flags are cleared, so cutting only the rage sends no cancel event.
        bool wasRoaring = roaring;
        roaring = false;
        enraged = false;
        ReleaseMovement();

        if (wasRoaring)
        {
            cancelRoarEvent.Invoke();
        }
    }

    private IEnumerator RoarRoutine()
    {
        roaring = true;
        roarEvent.Invoke();

        if (_movement != null)
        {
            // A zero override at roar priority holds the actor still. The rotation source keeps
            // the yaw the actor had when the roar began.
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Roar, MovementSource.MotionType.Override, "Roar");
            _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.Roar, "Roar");
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }

        yield return new WaitForSeconds(_roarDuration);

        roaring = false;
        enraged = true;
        // The actor can move again as soon as the rage begins.
        ReleaseMovement();

        yield return new WaitForSeconds(_rageDuration);

        enraged = false;
        _roarRoutine = null;
    }

    /// <summary>
    /// Each source is destroyed once and set to null, so a later call does nothing.
    /// </summary>
    private void ReleaseMovement()
    {
        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }

        if (_rotationSource != null)
        {
            _rotationSource.Destroy();
            _rotationSource = null;
        }
    }
}
