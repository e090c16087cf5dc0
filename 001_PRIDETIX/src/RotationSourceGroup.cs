using System.Collections.Generic;

/// <summary>
/// Picks the highest-priority rotation source (the latest added on a tie); its angle and smoothing
/// are the group's. With no source the last answer is kept.
/// </summary>
public class RotationSourceGroup
{
    private readonly List<RotationSource> _sources = new List<RotationSource>();
    private float _lastRotation;
    private float _lastSmoothing;

    public void AddRotationSource(RotationSource source)
    {
        if (source != null && !source.destroyed && !_sources.Contains(source))
            _sources.Add(source);
    }

    public RotationSource GetTopSource()
    {
        _sources.RemoveAll(s => s.destroyed);

        RotationSource top = null;
        foreach (RotationSource source in _sources)
        {
            if (top == null || source.priority >= top.priority)
                top = source;
        }
        if (top != null)
        {
            _lastRotation = top.rotation;
            _lastSmoothing = top.smoothing;
        }
        return top;
    }

    public float GetFinalRotation()
    {
        GetTopSource();
        return _lastRotation;
    }

    public float GetFinalSmoothing()
    {
        GetTopSource();
        return _lastSmoothing;
    }
}
