using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace PRIDETIX.Common.GameEvents
{
	/// <summary>
	/// An event channel asset: triggers raise it with a GameEventInfo and every listener that joined it
	/// receives that info.
	/// </summary>
	[CreateAssetMenu(menuName = "PRIDETIX/Game Event")]
	public class GameEventData : ScriptableObject
	{
		private readonly SecureEvent<GameEventInfo> _event = new SecureEvent<GameEventInfo>();

		public void AddListener(UnityAction<GameEventInfo> listener)
		{
			_event.AddListener(listener);
		}

		public void RemoveListener(UnityAction<GameEventInfo> listener)
		{
			_event.RemoveListener(listener);
		}

		/// <summary>
		/// Without info the listeners get an empty one, so they can read it freely.
		/// </summary>
		public void Invoke(GameEventInfo info = null)
		{
			_event.Invoke(info ?? new GameEventInfo());
		}
	}
}
