using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an actor as a player. Players are listed in the order they joined; the first one is the
/// lead player, whose device, camera and saves come first.
/// </summary>
public class Actor_Player : ActorBehaviour
{
    public static List<Actor> players { get; private set; } = new List<Actor>();

    private Actor _registeredActor;

    public int playerIndex { get { return players.IndexOf(_registeredActor); } }
    public bool isLeadPlayer { get { return playerIndex == 0; } }

    /// <summary>
    /// Joins the list on waking, before any behaviour asks who leads.
    /// </summary>
    private void Awake()
    {
        _registeredActor = GetComponentInParent<Actor>();
        if (_registeredActor != null && !players.Contains(_registeredActor))
            players.Add(_registeredActor);
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        if (isLeadPlayer)
            Multiplayer.JoinSecondPlayer();
    }

    private void OnDestroy()
    {
        players.Remove(_registeredActor);
    }

    /// <summary>
    /// True while any enemy has this player as its aggro target.
    /// </summary>
    public bool HasAggro()
    {
        HashSet<Actor_Enemy> enemies;
        return actor != null && Actor_Enemy.aggroedEnemies.TryGetValue(actor, out enemies) && enemies.Count > 0;
    }
}
