namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// A switch that can be turned off and on again.
	/// </summary>
	public class EnableableValue
	{
	}
}
