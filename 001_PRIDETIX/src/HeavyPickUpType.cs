/// <summary>
/// Kinds of heavy pickup; Rock, at value 0, is the default.
/// </summary>
public enum HeavyPickUpType
{
    Rock,
    Planks,
    Pumpkins
}
