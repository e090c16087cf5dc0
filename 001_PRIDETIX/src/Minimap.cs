using System.Collections.Generic;
using PRIDETIX.Common.Utility;

/// <summary>
/// Static registry of the minimap markers; markersUpdated tells the minimap HUDs to add or drop
/// icons after any change.
/// </summary>
public static class Minimap
{
    public static List<MinimapMarker> markers { get; private set; } = new List<MinimapMarker>();
    public static SecureEvent markersUpdated { get; private set; } = new SecureEvent();

    /// <summary>
    /// A marker already listed, or null, changes nothing.
    /// </summary>
    public static void AddMarker(MinimapMarker marker)
    {
        if (marker == null || markers.Contains(marker)) return;
        markers.Add(marker);
        markersUpdated.Invoke();
    }

    public static void RemoveMarker(MinimapMarker marker)
    {
        if (markers.Remove(marker)) markersUpdated.Invoke();
    }
}
