using System.Collections.Generic;

public partial class Actor_Player
{
    /// <summary>
    /// True while any enemy has this player as its aggro target.
    /// </summary>
    public bool HasAggro()
    {
        HashSet<Actor_Enemy> enemies;
        return actor != null && Actor_Enemy.aggroedEnemies.TryGetValue(actor, out enemies) && enemies.Count > 0;
    }
}
