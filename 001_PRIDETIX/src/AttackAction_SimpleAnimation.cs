/*
 * Plays the assigned SimpleAnimation once, when the attack's event time is crossed.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class AttackAction_SimpleAnimation : AttackAction_Event
{
    [SerializeField]
    private SimpleAnimation _simpleAnimation;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();
        _simpleAnimation.Play();
    }
}
