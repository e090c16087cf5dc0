using PRIDETIX.Common.Utility;

/// <summary>
/// Remaps a value from one range onto another, unclamped: Map.map(5, 0, 10, 100, 200) is 150.
/// </summary>
public static class Map
{
    public static float map(float value, float from1, float to1, float from2, float to2)
    {
        return ExtraMath.Map(value, from1, to1, from2, to2);
    }
}
