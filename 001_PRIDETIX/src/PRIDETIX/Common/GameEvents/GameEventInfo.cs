using System.Collections.Generic;

namespace PRIDETIX.Common.GameEvents
{
	/// <summary>
	/// The payload that a raised game event hands its listeners: values by id and type. A missing id
	/// gives the type's default (null, 0, false); the Has methods tell whether an id was sent.
	/// </summary>
	public class GameEventInfo
	{
		private readonly Dictionary<string, UnityEngine.Object> _objects = new Dictionary<string, UnityEngine.Object>();
		private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, string> _fmodEvents = new Dictionary<string, string>();

		public GameEventInfo() { }

		/// <summary>
		/// Takes the trigger's values; where an id repeats in a list the first one counts.
		/// </summary>
		public GameEventInfo(GameEventTrigger trigger)
		{
			trigger.objects.ForEach(p => _objects.TryAdd(p.id ?? "", p.value));
			trigger.ints.ForEach(p => _ints.TryAdd(p.id ?? "", p.value));
			trigger.floats.ForEach(p => _floats.TryAdd(p.id ?? "", p.value));
			trigger.strings.ForEach(p => _strings.TryAdd(p.id ?? "", p.value));
			trigger.bools.ForEach(p => _bools.TryAdd(p.id ?? "", p.value));
			trigger.fmodEvents.ForEach(p => _fmodEvents.TryAdd(p.id ?? "", p.value));
		}

		public UnityEngine.Object GetObject(string id) { return Get(_objects, id); }
		public T GetObject<T>(string id) where T : UnityEngine.Object { return Get(_objects, id) as T; }
		public int GetInt(string id) { return Get(_ints, id); }
		public float GetFloat(string id) { return Get(_floats, id); }
		public string GetString(string id) { return Get(_strings, id); }
		public bool GetBool(string id) { return Get(_bools, id); }
		/// <summary>The path of the FMOD event sent under the id.</summary>
		public string GetFMODEvent(string id) { return Get(_fmodEvents, id); }

		public bool HasObject(string id) { return _objects.ContainsKey(id); }
		public bool HasInt(string id) { return _ints.ContainsKey(id); }

		private static T Get<T>(Dictionary<string, T> values, string id)
		{
			return values.TryGetValue(id, out T value) ? value : default(T);
		}
	}
}
