using System.Collections.Generic;

/// <summary>
/// Static registry of the waypoints the HUD shows; each waypoint is listed at most once.
/// </summary>
public static class Waypoints
{
    public static List<Waypoint> waypoints { get; private set; } = new List<Waypoint>();

    public static void AddWaypoint(Waypoint waypoint)
    {
        if (waypoint != null && !waypoints.Contains(waypoint)) waypoints.Add(waypoint);
    }

    public static void RemoveWaypoint(Waypoint waypoint)
    {
        waypoints.Remove(waypoint);
    }
}
