using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

/// <summary>
/// Base of a minigame: it becomes the current minigame when it starts and stops being it when it
/// finishes or is destroyed.
/// </summary>
public class Minigame : MonoBehaviour
{
    [SerializeField] protected List<GameEventTrigger> _winEvents;

    public bool finished { get; private set; }

    protected virtual void Start()
    {
        Minigames.StartMinigame(this);
    }

    protected virtual void OnDestroy()
    {
        Minigames.EndMinigame(this);
    }

    /// <summary>
    /// Ends the minigame once and runs the win events.
    /// </summary>
    protected void Win()
    {
        if (finished) return;
        finished = true;
        Minigames.EndMinigame(this);
        GameEventManager.Execute(_winEvents);
    }
}
