namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// SecureEvent carrying a bool.
	/// </summary>
	public class BoolEvent : SecureEvent<bool> { }
}
