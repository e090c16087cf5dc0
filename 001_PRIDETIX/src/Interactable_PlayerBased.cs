using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Interactable_PlayerBased : Interactable
{
    [SerializeField] private List<GameEventTrigger> _gameEventsToTrigger = default;

    protected override void Interact(Actor sourceActor)
    {
        base.Interact(sourceActor);

        // Any actor other than player zero is treated as player 1.
        int playerIndex = Actor_Player.players[0] == sourceActor ? 0 : 1;
        foreach (var gameEventTrigger in _gameEventsToTrigger)
        {
            // The "playerIndex" entry is replaced on every interaction so it always holds the
            // index of the player who is interacting now.
            gameEventTrigger.ints.RemoveAll(i => i.id == "playerIndex");
            gameEventTrigger.ints.Add(new()
            {
                id = "playerIndex",
                value = playerIndex,
            });
        }
        GameEventManager.Execute(_gameEventsToTrigger);
    }
}
