using System;
using UnityEngine;

/// <summary>
/// Once started, reports every frame that any player is within the distance of this object, until
/// stopped.
/// </summary>
public class DistanceChecker : MonoBehaviour
{
    private float _distance;
    private bool _checking;

    public event Action InRange;

    /// <summary>
    /// Checks at once as well, so a player already in range is reported straight away.
    /// </summary>
    public void Init(float distance)
    {
        _distance = distance;
        _checking = true;
        Check();
    }

    public void Stop()
    {
        _checking = false;
    }

    private void Update()
    {
        Check();
    }

    private void Check()
    {
        if (!_checking)
            return;

        foreach (Actor player in Actor_Player.players)
        {
            if (player != null && Vector3.Distance(player.transform.position, transform.position) <= _distance)
            {
                InRange?.Invoke();
                return;
            }
        }
    }
}
