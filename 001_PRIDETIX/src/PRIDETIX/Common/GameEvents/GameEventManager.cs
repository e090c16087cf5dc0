using System;
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace PRIDETIX.Common.GameEvents
{
	/// <summary>
	/// Runs lists of game event triggers and joins or raises channels from code.
	/// </summary>
	public static class GameEventManager
	{
		/// <summary>
		/// Raises the triggers in list order. Each trigger's delay holds back it and the ones after it,
		/// so delays add up; triggers without delay run at once. The callback runs after the last one.
		/// </summary>
		public static void Execute(List<GameEventTrigger> triggers, Action callback = null)
		{
			Run(triggers == null ? new List<GameEventTrigger>() : new List<GameEventTrigger>(triggers), 0, callback);
		}

		public static void AddListener(GameEventData gameEventData, UnityAction<GameEventInfo> listener)
		{
			gameEventData.AddListener(listener);
		}

		/// <summary>
		/// Raises the channel with an empty info.
		/// </summary>
		public static void Invoke(GameEventData gameEventData)
		{
			if (gameEventData != null)
			{
				gameEventData.Invoke(new GameEventInfo());
			}
		}

		private static void Run(List<GameEventTrigger> triggers, int start, Action callback)
		{
			for (int i = start; i < triggers.Count; i++)
			{
				if (triggers[i] == null)
				{
					continue;
				}

				if (triggers[i].delay > 0f)
				{
					CoroutineRunner.RunCoroutine(RunAfterDelay(triggers, i, callback));
					return;
				}

				triggers[i].Trigger(true);
			}

			callback?.Invoke();
		}

		private static IEnumerator RunAfterDelay(List<GameEventTrigger> triggers, int index, Action callback)
		{
			yield return new WaitForSeconds(triggers[index].delay);
			triggers[index].Trigger(true);
			Run(triggers, index + 1, callback);
		}
	}
}
