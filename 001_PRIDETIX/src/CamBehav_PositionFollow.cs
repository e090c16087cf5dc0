/*
 * Keeps the static rig's pivot trailing the actor with a 0.1 s SmoothDamp, while CamBehav_Static
 * does the rest.
 */
using UnityEngine;

public class CamBehav_PositionFollow : CamBehav_Static
{
    private Vector3 _pivotPositionVelocity;
    protected override void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        // Pivot starts on the actor, so it doesn't glide in from its old spot.
        _pivot.position = _parentActor.transform.position;

        base.OnGainPriority(previousBehaviour);    
    }
    public override void FixedUpdateBehaviour()
    {
        // Base writes the state first, so each step uses the pivot from the step before.
        base.FixedUpdateBehaviour();
        if(_parentActor != null)
        {
            _pivot.position = Vector3.SmoothDamp
                (
                    _pivot.position,
                    _parentActor.transform.position,
                    ref _pivotPositionVelocity,
                    0.1f,
                    Mathf.Infinity,
                    Time.fixedDeltaTime
                );
        }
    }
}
