/// <summary>
/// Point-of-interest kinds; VoidCamp, at value 0, is the default.
/// </summary>
public enum PointOfInterestType
{
    VoidCamp,
    Record,
    Trinket,
    StatOrb,
    DecibelDoor
}
