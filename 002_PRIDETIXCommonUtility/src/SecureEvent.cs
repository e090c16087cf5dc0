using UnityEngine.Events;

namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Code-only event without arguments (see SecureEventBase for the rules it keeps).
	/// </summary>
	public class SecureEvent : SecureEventBase<UnityAction>
	{
		public void Invoke()
		{
			InvokeEach(l => l());
		}
	}

	/// <summary>
	/// Code-only event with one argument.
	/// </summary>
	public class SecureEvent<T0> : SecureEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			InvokeEach(l => l(arg0));
		}
	}

	/// <summary>
	/// Code-only event with two arguments.
	/// </summary>
	public class SecureEvent<T0, T1> : SecureEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokeEach(l => l(arg0, arg1));
		}
	}

	/// <summary>
	/// Code-only event with three arguments.
	/// </summary>
	public class SecureEvent<T0, T1, T2> : SecureEventBase<UnityAction<T0, T1, T2>>
	{
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			InvokeEach(l => l(arg0, arg1, arg2));
		}
	}
}
