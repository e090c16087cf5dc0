/*
 * Runs one list of game event triggers when the linked Flammable starts burning and a second list
 * when it stops. Both lists go through GameEventManager.Execute, and the subscriptions are made in
 * Start.
 */
using System.Collections.Generic;

using UnityEngine;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class BurnTriggerMultiGameEvent : MonoBehaviour {
	[SerializeField] private Flammable _flammable;
	[SerializeField] private List<GameEventTrigger> _burnTrigger;
	[SerializeField] private List<GameEventTrigger> _burnEndTrigger;
	
	private void Start() {
		_flammable.burnStartEvent.AddListener(TriggerBurnEvent);
		_flammable.burnEndEvent.AddListener(TriggerBurnEndEvent);
	}
	
	private void TriggerBurnEvent() {
		GameEventManager.Execute(_burnTrigger);
	}
	
	private void TriggerBurnEndEvent() {
		GameEventManager.Execute(_burnEndTrigger);
	}
}
