namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// SecureEvent with one argument, kept as a base for events that subclass it by name.
	/// </summary>
	public class ExtendedEvent<T> : SecureEvent<T> { }
}
