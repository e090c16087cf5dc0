namespace PRIDETIX.Common.Utility
{
	/// <summary>
	/// Range remapping under its short name: Map.map(value, from1, to1, from2, to2) is ExtraMath.Map.
	/// </summary>
	public static class Map
	{
		public static float map(float value, float from1, float to1, float from2, float to2)
		{
			return ExtraMath.Map(value, from1, to1, from2, to2);
		}
	}
}
