/*
 * A press of the first ability starts one coroutine. It holds the actor still with a fixed heading
 * and plays the sniff for _sniffDuration. Then, if the actor stands in an undug DigSpot, it digs
 * for _digDuration before calling Dig. The DigSpot reports itself through SetCurrentDigSpot.
 * StopSniff ends the routine at any point, clears both flags and frees the held sources.
 */
using System.Collections;
using UnityEngine;
using PRIDETIX.Common.Utility;

/// <summary>
/// Rath's sniff: the first ability button sniffs on the spot; standing in an undug DigSpot, the
/// sniff finds it and Rath digs it up. The actor is held still while sniffing or digging.
/// </summary>
public class Actor_Sniff : ActorBehaviour
{
    [SerializeField] private float _sniffDuration = 1f;
    [SerializeField] private float _digDuration = 1.5f;

    private Actor_Input _input;
    private Actor_Movement _movement;
    private MovementSource _movementSource;
    private RotationSource _rotationSource;
    /// <summary>
    /// The running sniff coroutine, kept so StopSniff can stop it early.
    /// </summary>
    private IEnumerator _sniffRoutine;

    public DigSpot currentDigSpot { get; private set; }
    public bool sniffAnimationPlaying { get; private set; }
    public bool digging { get; private set; }

    public SecureEvent sniffEvent { get; private set; } = new SecureEvent();
    public SecureEvent digEvent { get; private set; } = new SecureEvent();

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = GetBehaviour<Actor_Input>();
        _movement = GetBehaviour<Actor_Movement>();
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        if (_input != null && _input.inputSystem_Character.alienAbility1.onDown && CanSniff())
        {
            Sniff();
        }
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();
        StopSniff();
    }

    /// <summary>
    /// Set by a DigSpot while the actor stands in it, cleared on leaving.
    /// </summary>
    public void SetCurrentDigSpot(DigSpot digSpot)
    {
        currentDigSpot = digSpot;
    }

    public bool CanSniff()
    {
        // No new sniff starts while one is playing or a dig is under way.
        if (sniffAnimationPlaying || digging)
        {
            return false;
        }

        // Without a movement behaviour, the ground check is skipped.
        return _movement == null || _movement.IsGrounded();
    }

    public void Sniff()
    {
        // Sniff does not check CanSniff itself; the update checks it before calling.
        _sniffRoutine = SniffRoutine();
        StartCoroutine(_sniffRoutine);
    }

    private IEnumerator SniffRoutine()
    {
        if (_movement != null)
        {
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Sniff, MovementSource.MotionType.Override, "Sniff");
            _rotationSource = new RotationSource(actor.transform.eulerAngles.y, RotationPriorityLevel.Sniff, "Sniff");
            _movement.movementGroup.AddMovementSource(_movementSource);
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }

        sniffAnimationPlaying = true;
        sniffEvent.Invoke();
        yield return new WaitForSeconds(_sniffDuration);
        sniffAnimationPlaying = false;

        // The spot is read after the sniff, so one entered during it is still found.
        DigSpot digSpot = currentDigSpot;

        // With no spot, or one already dug, the routine ends right after the sniff.
        if (digSpot != null && !digSpot.dug)
        {
            digging = true;
            digEvent.Invoke();
            yield return new WaitForSeconds(_digDuration);
            // Dig is called only after the full dig time, so stopping during the dig leaves the
            // spot undug.
            digSpot.Dig();
            digging = false;
        }

        // Set to null first so StopSniff does not stop this routine from inside itself. StopSniff
        // then only resets the flags and releases the sources.
        _sniffRoutine = null;
        StopSniff();
    }

    private void StopSniff()
    {
        if (_sniffRoutine != null)
        {
            StopCoroutine(_sniffRoutine);
            _sniffRoutine = null;
        }

        sniffAnimationPlaying = false;
        digging = false;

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
