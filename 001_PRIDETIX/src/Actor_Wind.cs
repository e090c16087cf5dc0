/*
 * Holds the wind triggers affecting an actor, marks which are blocked, and reports one unblocked
 * trigger as the active one.
 */
using System.Collections.Generic;

public class Actor_Wind : ActorBehaviour
{
	public class ActiveWindTrigger
	{
		public WindTrigger windTrigger;
		public bool blocked;
	}


	/// <summary>
	/// Entries are wrapper objects compared by reference, so adding the same trigger twice gives
	/// two entries; remove, block and unblock act on every entry for that trigger.
	/// </summary>
	private HashSet<ActiveWindTrigger> _windTriggers = new HashSet<ActiveWindTrigger>();


	public void AddWindTrigger(WindTrigger windTrigger)
	{
		_windTriggers.Add(new ActiveWindTrigger() { windTrigger = windTrigger, blocked = false });
	}

	public void RemoveWindTrigger(WindTrigger windTrigger)
	{
		_windTriggers.RemoveWhere((x => x.windTrigger == windTrigger));
	}

	public void BlockWindTrigger(WindTrigger windTrigger)
	{
		foreach (var activeWindTrigger in _windTriggers)
		{
			if (activeWindTrigger.windTrigger == windTrigger)
			{
				activeWindTrigger.blocked = true;
			}
		}
	}

	public void UnblockWindTrigger(WindTrigger windTrigger)
	{
		foreach (var activeWindTrigger in _windTriggers)
		{
			if (activeWindTrigger.windTrigger == windTrigger)
			{
				activeWindTrigger.blocked = false;
			}
		}
	}

	/// <summary>
	/// Returns the first unblocked entry in the set's enumeration order, or null when the set is
	/// empty or all entries are blocked.
	/// </summary>
	public WindTrigger GetActiveWindTrigger()
	{
		if (_windTriggers != null && _windTriggers.Count > 0)
		{
			foreach (var windTrigger in _windTriggers)
			{
				if (!windTrigger.blocked)
				{
					return windTrigger.windTrigger;
				}
			}
		}
		return null;
	}
}
