using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An icon on the full map at a world position; the map draws every marker in allMapMarkers.
/// </summary>
public class MapMarker
{
    public static List<MapMarker> allMapMarkers { get; private set; } = new List<MapMarker>();

    public Vector3 worldPosition;
    public Sprite sprite;
    public float spriteSize = 25f;
    public bool useRotation;
}
