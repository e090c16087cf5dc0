namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// SecureEvent carrying a int.
	/// </summary>
	public class IntEvent : SecureEvent<int> { }
}
