/*
 * When an event whose EventID equals _id arrives, enables the collider and shows the waypoint;
 * other events are ignored.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class EventReceiver_SymbolDoor : GameEventReceiver
{
	[SerializeField] private Collider _collider;
	[SerializeField] private string _id;
	[SerializeField] private GameObject _waypoint;


	protected override void ReceiveEvent(GameEventInfo gameEventInfo)
	{
		if(gameEventInfo.GetString("EventID") == _id)
		{
			_collider.enabled = true;
			_waypoint.SetActive(true);
		}
	}
}
