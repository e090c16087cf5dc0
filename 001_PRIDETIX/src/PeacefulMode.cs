/// <summary>
/// While enabled, random encounters spawn no enemies.
/// </summary>
public static class PeacefulMode
{
    public static bool enabled { get; set; }
}
