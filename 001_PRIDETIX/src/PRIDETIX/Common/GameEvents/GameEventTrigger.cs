using System;
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

namespace PRIDETIX.Common.GameEvents
{
	/// <summary>
	/// A serialized call of a game event: the channel to raise, the values to send under their ids,
	/// and a delay in seconds (scaled time) before it is raised.
	/// </summary>
	[Serializable]
	public class GameEventTrigger
	{
		[Serializable] public class ObjectIDPair { public string id; public UnityEngine.Object value; }
		[Serializable] public class IntIDPair { public string id; public int value; }
		[Serializable] public class FloatIDPair { public string id; public float value; }
		[Serializable] public class StringIDPair { public string id; public string value; }
		[Serializable] public class BoolIDPair { public string id; public bool value; }
		/// <summary>An FMOD event path under an id.</summary>
		[Serializable] public class FMODEventIDPair { public string id; public string value; }

		public GameEventData gameEventData;
		public float delay;
		public List<ObjectIDPair> objects = new List<ObjectIDPair>();
		public List<IntIDPair> ints = new List<IntIDPair>();
		public List<FloatIDPair> floats = new List<FloatIDPair>();
		public List<StringIDPair> strings = new List<StringIDPair>();
		public List<BoolIDPair> bools = new List<BoolIDPair>();
		public List<FMODEventIDPair> fmodEvents = new List<FMODEventIDPair>();

		/// <summary>
		/// Raises the event after the delay, or at once when immediate. A trigger without a channel does
		/// nothing.
		/// </summary>
		public void Trigger(bool immediate = false)
		{
			if (!immediate && delay > 0f)
			{
				CoroutineRunner.RunCoroutine(TriggerAfterDelay());
				return;
			}

			if (gameEventData != null)
			{
				gameEventData.Invoke(new GameEventInfo(this));
			}
		}

		private IEnumerator TriggerAfterDelay()
		{
			yield return new WaitForSeconds(delay);
			Trigger(true);
		}
	}
}
