/*
 * Calls Trigger(true) on the assigned game event trigger each time the linked Flammable starts
 * burning; both fields must be assigned before Start.
 */
using UnityEngine;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class BurnTriggerGameEvent : MonoBehaviour {
	[SerializeField] private Flammable _flammable;
	[SerializeField] private GameEventTrigger _trigger;
	
	private void Start() {
		_flammable.burnStartEvent.AddListener(TriggerEvent);
	}
	
	private void TriggerEvent() {
		_trigger.Trigger(true);
	}
}
