/// <summary>
/// Element of a hit; Physical, at value 0, is the default.
/// </summary>
public enum DamageType
{
    Physical,
    Fire,
    Electric,
}
