/// <summary>
/// Rim color change sources, from Consumable at value 0 through SuperSpeed at 2.
/// </summary>
public enum RimColorChangePriorityLevel
{
    Consumable,
    Rage,
    SuperSpeed
}
