/*
 * A trigger area that can be dug only once. While an actor with a sniff behaviour is inside, the
 * spot registers itself as that behaviour's current dig spot and clears it when the actor leaves.
 * Dig, called from outside, marks the spot dug, stops its particles and fires its game events.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.GameEvents.GameTypeEvents;

public class DigSpot : TriggerObject
{
    public bool dug { get; private set; }

    [SerializeField]
    private ParticleSystem _particles;

    [SerializeField]
    private List<GameEventTrigger> _gameEvents;

    public override bool CanTrigger(Actor actor)
    {
        // Once dug, the spot refuses new triggers, so it never registers with a sniffing actor
        // again.
        if (dug)
        {
            return false;
        }

        return base.CanTrigger(actor);
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        if (actor != null)
        {
            Actor_Sniff actor_sniff = actor.GetBehaviour<Actor_Sniff>();

            if (actor_sniff != null)
            {
                actor_sniff.SetCurrentDigSpot(this);
            }
        }
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);

        if (actor != null)
        {
            Actor_Sniff actor_sniff = actor.GetBehaviour<Actor_Sniff>();

            if (actor_sniff != null)
            {
                actor_sniff.SetCurrentDigSpot(null);
            }
        }
    }

    public void Dig()
    {
        if (!dug)
        {
            dug = true;
            _particles.Stop();

            GameEventManager.Execute(_gameEvents);
        }
    }
}
