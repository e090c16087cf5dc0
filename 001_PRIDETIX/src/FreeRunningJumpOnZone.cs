/*
 * Trigger zone that, on each in-trigger update, tells the actor's Actor_FreeRunning behaviour
 * which element to jump onto, and clears it with null when the zone resets that actor; actors
 * without the behaviour are ignored.
 */
using UnityEngine;

public class FreeRunningJumpOnZone : TriggerObject
{
	[SerializeField] private FreeRunElement _freeRunElement = null;

	public override void UpdateInTrigger(Actor actor)
	{
		base.UpdateInTrigger(actor);

		var freeRunning = actor.GetBehaviour<Actor_FreeRunning>();
		if(freeRunning != null)
        {
			freeRunning.SetJumpOnElementFromZone(_freeRunElement);
		}
	}

	protected override void ResetAction(Actor actor)
	{
		base.ResetAction(actor);

		var freeRunning = actor.GetBehaviour<Actor_FreeRunning>();
		if (freeRunning != null)
		{
			freeRunning.SetJumpOnElementFromZone(null);
		}
	}

	private void OnDrawGizmos()
	{
		if(_freeRunElement != null)
        {
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(transform.position, _freeRunElement.transform.position);
        }
	}
}
