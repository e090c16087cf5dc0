using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Asks for a combat grunt at its event time; the voice behaviour decides whether one plays.
/// </summary>
public class AttackAction_CombatGrunt : AttackAction_Event
{
    public SecureEvent gruntEvent { get; private set; } = new SecureEvent();

    protected override void TriggerEvent()
    {
        base.TriggerEvent();
        gruntEvent.Invoke();
    }

    public override Color GetActionColor()
    {
        return Color.yellow;
    }
}
