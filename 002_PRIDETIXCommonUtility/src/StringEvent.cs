namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// SecureEvent carrying a string.
	/// </summary>
	public class StringEvent : SecureEvent<string> { }
}
