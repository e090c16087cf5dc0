/*
 * Queues this tile on any triggering actor that has an Actor_LordDecibel behaviour; other actors
 * get only the base action.
 */
using UnityEngine;

public class Decibel_BoogieTile : TriggerObject
{
	protected override void TriggerAction(Actor actor)
	{
		base.TriggerAction(actor);

		Actor_LordDecibel lordDecibel = actor.GetBehaviour<Actor_LordDecibel>();
		if (lordDecibel != null)
		{
			lordDecibel.AddToBoogieTileQueue(this);
		}
	}
}
