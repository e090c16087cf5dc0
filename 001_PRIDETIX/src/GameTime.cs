/*
 * Keeps Time.timeScale in one place by holding a list of freezes and a stored scale; every change
 * calls Apply, which writes 0 while any freeze remains and otherwise the stored scale.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns Time.timeScale: 0 while any GameTimeFreeze is held, else the scale last set through
/// AdjustTimeScale (1 at first).
/// </summary>
public static class GameTime
{
    private static readonly List<GameTimeFreeze> _freezes = new List<GameTimeFreeze>();
    private static float _timeScale = 1f;

    public static void AddTimeFreeze(GameTimeFreeze freeze)
    {
        if (freeze != null && !_freezes.Contains(freeze))
        {
            _freezes.Add(freeze);
        }
        Apply();
    }

    public static void RemoveTimeFreeze(GameTimeFreeze freeze)
    {
        _freezes.Remove(freeze);
        Apply();
    }

    public static bool TimeFrozen()
    {
        return _freezes.Count > 0;
    }

    /// <summary>
    /// During a freeze this only stores the scale, which takes effect once the last freeze is
    /// removed.
    /// </summary>
    public static void AdjustTimeScale(float timeScale)
    {
        _timeScale = timeScale;
        Apply();
    }

    private static void Apply()
    {
        Time.timeScale = TimeFrozen() ? 0f : _timeScale;
    }
}
