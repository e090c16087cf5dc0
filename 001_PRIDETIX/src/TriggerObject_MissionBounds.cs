using UnityEngine;

/// <summary>
/// One wall of a mission's bounds: a player crossing it puts the reset object (else the player)
/// back at the reset position, facing its angle; resettable, it does so at every crossing.
/// </summary>
public class TriggerObject_MissionBounds : TriggerObject
{
    private PositionData _resetPosition;
    private Transform _resetObject;

    public void SetResetPosition(PositionData resetPosition)
    {
        _resetPosition = resetPosition;
    }

    public void SetResetObject(Transform resetObject)
    {
        _resetObject = resetObject;
    }

    public void SetResettable(bool resettable)
    {
        _resettable = resettable;
    }

    public override bool CanTrigger(Actor actor)
    {
        return base.CanTrigger(actor) && _resetPosition != null && actor.GetBehaviour<Actor_Player>() != null;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        Transform target = _resetObject != null ? _resetObject : actor.transform;
        target.position = _resetPosition.position;
        target.rotation = Quaternion.Euler(0f, _resetPosition.angle, 0f);
    }
}
