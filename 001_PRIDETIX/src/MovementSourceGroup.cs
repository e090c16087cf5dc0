using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combines movement sources: the highest-priority Override source (the latest added on a tie)
/// gives the base movement, and every Additive source of at least that priority is added to it.
/// With no Override source, all Additive sources are summed.
/// </summary>
public class MovementSourceGroup
{
    private readonly List<MovementSource> _sources = new List<MovementSource>();

    public List<MovementSource> movementSources { get { RemoveDestroyed(); return _sources; } }

    public void AddMovementSource(MovementSource source)
    {
        if (source != null && !source.destroyed && !_sources.Contains(source))
            _sources.Add(source);
    }

    public Vector3 GetFinalMovement()
    {
        MovementSource top = GetTopOverride();

        Vector3 finalMovement = top != null ? top.worldMovement : Vector3.zero;
        foreach (MovementSource source in _sources)
        {
            if (source.motionType == MovementSource.MotionType.Additive && (top == null || source.priority >= top.priority))
                finalMovement += source.worldMovement;
        }
        return finalMovement;
    }

    /// <summary>
    /// Whether the source counts in the final movement now: it is the top Override source, or an
    /// Additive one that no higher Override source shuts out.
    /// </summary>
    public bool HasInfluence(MovementSource source)
    {
        MovementSource top = GetTopOverride();
        if (source == null || !_sources.Contains(source))
            return false;
        if (source.motionType == MovementSource.MotionType.Override)
            return source == top;
        return top == null || source.priority >= top.priority;
    }

    private MovementSource GetTopOverride()
    {
        RemoveDestroyed();

        MovementSource top = null;
        foreach (MovementSource source in _sources)
        {
            if (source.motionType == MovementSource.MotionType.Override && (top == null || source.priority >= top.priority))
                top = source;
        }
        return top;
    }

    private void RemoveDestroyed()
    {
        _sources.RemoveAll(s => s.destroyed);
    }
}
