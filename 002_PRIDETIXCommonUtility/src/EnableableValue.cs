namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// A switch that starts enabled and can be turned off and on again.
	/// </summary>
	public class EnableableValue
	{
		public bool enabled { get; set; } = true;
	}
}
