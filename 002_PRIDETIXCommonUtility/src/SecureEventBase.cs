using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Listener list shared by the SecureEvent types. A listener is held once however often it is added;
	/// Invoke walks a copy, so listeners added or removed during an Invoke take effect at once without
	/// breaking it (a removed one is not called, an added one waits for the next Invoke). A listener
	/// whose target object has been destroyed is dropped, and an exception in one listener is logged
	/// without stopping the others.
	/// </summary>
	public abstract class SecureEventBase<TDelegate> where TDelegate : Delegate
	{
		private readonly List<TDelegate> _listeners = new List<TDelegate>();

		public void AddListener(TDelegate listener)
		{
			if (listener != null && !_listeners.Contains(listener))
			{
				_listeners.Add(listener);
			}
		}

		public void RemoveListener(TDelegate listener)
		{
			_listeners.Remove(listener);
		}

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		protected void InvokeEach(Action<TDelegate> call)
		{
			foreach (TDelegate listener in _listeners.ToArray())
			{
				if (!_listeners.Contains(listener))
				{
					continue;
				}

				// A destroyed Unity object compares equal to null while the reference stays set.
				if (listener.Target is UnityEngine.Object target && target == null)
				{
					_listeners.Remove(listener);
					continue;
				}

				try
				{
					call(listener);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
