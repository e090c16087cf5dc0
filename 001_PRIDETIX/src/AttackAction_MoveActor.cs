/*
 * Pushes the parent actor along a horizontal direction while the attack's time is inside this
 * action's range. It does this by registering an override-priority MovementSource with the actor's
 * movement group and rewriting its movement vector on each sample. The amount follows
 * _movementCurve over the normalized range, flips toward or away from the current target, and
 * drops to zero near ledges. Leaving the range or destroying the action destroys the source.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class AttackAction_MoveActor : AttackAction_Range
{
    [SerializeField]
    private float _zMovementAmount;

    [SerializeField]
    private AnimationCurve _movementCurve = AnimationCurve.EaseInOut(0, 1, 1, 1);

    [SerializeField]
    private Space _space;

    private Actor_Targeting _targeting;
    private Actor_Movement _movement;
    private MovementSource _movementSource;

    public override void Initialize(Attack parentAttack)
    {
        base.Initialize(parentAttack);

        if (parentAttack != null && parentAttack.parentActor != null)
        {
            _movement = parentAttack.parentActor.GetBehaviour<Actor_Movement>();
            _targeting = parentAttack.parentActor.GetBehaviour<Actor_Targeting>();
        }
    }

    protected override void SampleTimeInRange(float currentTime)
    {
        base.SampleTimeInRange(currentTime);

        if (_movement != null)
        {
            // Maps the range start to 0 and the range end to 1 for sampling the curve.
            float normalizedTime = ExtraMath.Map(currentTime, _range.x, _range.y, 0.0f, 1.0f);

            // The first in-range sample only registers a zero-movement source; motion begins on
            // the next sample.
            if (_movementSource == null)
            {
                _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.AttackMotion, MovementSource.MotionType.Override, "Attack motion");

                _movement.movementGroup.AddMovementSource(_movementSource);
            }
            else
            {
                float forwardMovement = _zMovementAmount * _movementCurve.Evaluate(normalizedTime);
                // For positive amounts with an active target, the sign follows whether the target
                // lies ahead of or behind targetDirectionObject along its local z. Movement stops
                // when that offset is under 0.1 units. The direction vector is not normalized, so
                // this threshold is a distance rather than a ratio.
                if (_zMovementAmount > 0 && _targeting != null && _targeting.targeting)
                {
                    Vector3 targetDirectionWorldSpace = _targeting.GetTargetPosition() - _targeting.transform.position;
                    targetDirectionWorldSpace.y = 0;

                    Vector3 targetDirectionLocalSpace = _targeting.targetDirectionObject.InverseTransformDirection(targetDirectionWorldSpace);
                    float signedDot = targetDirectionLocalSpace.z;

                    if (signedDot < 0)
                    {
                        forwardMovement *= -1;
                    }

                    if (Mathf.Abs(signedDot) < 0.1f)
                    {
                        forwardMovement *= 0;
                    }
                }

                // Without targeting, the actor moves along its own forward.
                if (_targeting == null)
                {
                    _movementSource.movement = _parentAttack.parentActor.transform.forward * forwardMovement;
                }
                else
                {
                    _movementSource.movement = _targeting.targetDirectionObject.forward * forwardMovement;
                }

                // Only grounded actors with nonzero movement are checked, and the ledge test uses
                // the normalized movement direction.
                if (_movement.IsGrounded() && _movementSource.movement.magnitude > 0 && AboutToWalkOffLedge(_movementSource.movement.normalized))
                {
                    _movementSource.movement = Vector3.zero;
                }
            }
        }
    }

    protected override void SampleTimeOutsideRange(float currentTime)
    {
        base.SampleTimeOutsideRange(currentTime);

        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }
    }

    private void OnDestroy()
    {
        if (_movementSource != null)
        {
            _movementSource.Destroy();
            _movementSource = null;
        }
    }

    public override void GUISampleTime(float time)
    {
        base.GUISampleTime(time);

        if (_range.InRange(time))
        {
            float normalizedTime = ExtraMath.Map(time, _range.x, _range.y, 0.0f, 1.0f);
        }
    }

    /// <summary>
    /// Casts two thin spheres straight down onto the Ground layer, starting 3 units above the actor
    /// at 1 and 2 units ahead. A ledge is reported when the first point is more than 1.5 below this
    /// object's height, including when it is missing, since a miss leaves negative infinity. A
    /// ledge is also reported when the second point is more than 1.5 below the first. Example: at y
    /// 0 with ground ahead at -2, the drop is 2, which exceeds 1.5, so it returns true.
    /// </summary>
    protected virtual bool AboutToWalkOffLedge(Vector3 forwardDirection)
    {
        float ledgeThreshold = 1.5f;

        Vector3 castStartOne = _parentAttack.parentActor.transform.position + Vector3.up * 3f + (forwardDirection * 1);
        Vector3 castStartTwo = _parentAttack.parentActor.transform.position + Vector3.up * 3f + (forwardDirection * 2);

        float foundPointOneY = float.NegativeInfinity;
        float foundPointTwoY = float.NegativeInfinity;

        float radius = 0.1f;
        Vector3 direction = Vector3.down;
        RaycastHit hitInfo;
        float maxDistance = 10;
        int layerMask = 1 << LayerMask.NameToLayer("Ground");

        if (Physics.SphereCast(castStartOne, radius, direction, out hitInfo, maxDistance, layerMask))
        {
            foundPointOneY = hitInfo.point.y;
        }

        if (Physics.SphereCast(castStartTwo, radius, direction, out hitInfo, maxDistance, layerMask))
        {
            foundPointTwoY = hitInfo.point.y;
        }

        if (transform.position.y - foundPointOneY > ledgeThreshold)
        {
            return true;
        }

        if (foundPointOneY - foundPointTwoY > ledgeThreshold)
        {
            return true;
        }

        return false;
    }

    public override Color GetActionColor()
    {
        return Color.clear;
    }
}
