/*
 * One segment of a pulse ring: it sets the base _resettable flag on Start and puts any touching
 * Lord Decibel actor into a trance.
 */
using UnityEngine;

public class Decibel_PulseRingSegment : TriggerObject
{
    private void Start()
    {
        _resettable = true;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        Actor_LordDecibel lordDecibel = actor.GetBehaviour<Actor_LordDecibel>();

        if (lordDecibel != null)
        {
            lordDecibel.StartTrance();
        }
    }
}
