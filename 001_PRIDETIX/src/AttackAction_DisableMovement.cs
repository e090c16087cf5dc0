/*
 * While the attack's time is inside the range, the actor's Actor_Movement gets one override
 * movement source with zero velocity and one rotation source at a stored yaw. Leaving the range or
 * destroying the action removes both. The yaw starts as the actor's facing when the attack is
 * played.
 */
using UnityEngine;

/// <summary>
/// Holds the actor in place and at a fixed yaw during the range; the yaw can be realigned while it
/// runs.
/// </summary>
public class AttackAction_DisableMovement : AttackAction_Range
{
    private Actor_Movement _movement;
    private MovementSource _movementSource;
    private RotationSource _rotationSource;
    private float _yaw;

    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);

        // Without a parent actor, _movement stays null and no sources are ever added.
        if (parentAttack.parentActor != null)
        {
            _movement = parentAttack.parentActor.GetBehaviour<Actor_Movement>();
            _yaw = parentAttack.parentActor.transform.eulerAngles.y;
        }
    }

    public void AlignRotation(float yaw)
    {
        _yaw = yaw;

        if (_rotationSource != null)
        {
            _rotationSource.rotation = yaw;
        }
    }

    protected override void SampleTimeInRange(float currentTime)
    {
        base.SampleTimeInRange(currentTime);

        // Checking _movementSource stops repeated samples inside the range from adding a pair of
        // sources every frame. The rotation source is always created together with it.
        if (_movement != null && _movementSource == null)
        {
            _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.AttackMotion, MovementSource.MotionType.Override, "Attack disable movement");
            _movement.movementGroup.AddMovementSource(_movementSource);

            _rotationSource = new RotationSource(_yaw, RotationPriorityLevel.Attacking, "Attack disable rotation");
            _movement.yawRotationGroup.AddRotationSource(_rotationSource);
        }
    }

    protected override void SampleTimeOutsideRange(float currentTime)
    {
        base.SampleTimeOutsideRange(currentTime);
        Release();
    }

    private void OnDestroy()
    {
        Release();
    }

    private void Release()
    {
        // Setting the fields to null makes a repeated Release do nothing and lets
        // SampleTimeInRange create new sources.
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

    public override Color GetActionColor()
    {
        return Color.blue;
    }
}
