namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// SecureEvent carrying a float.
	/// </summary>
	public class FloatEvent : SecureEvent<float> { }
}
