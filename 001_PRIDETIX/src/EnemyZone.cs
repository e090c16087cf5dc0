/// <summary>
/// Zone labels for enemies; Forest, at value 0, is the default.
/// </summary>
public enum EnemyZone
{
    Forest,
    City,
    Mountain,
    Void
}
