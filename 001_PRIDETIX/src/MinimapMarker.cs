using UnityEngine;

/// <summary>
/// An icon on the minimap at a world position. An edge-pinned marker stays on the minimap's rim
/// when it is out of range.
/// </summary>
public class MinimapMarker
{
    public Vector3 worldPosition;
    public Sprite sprite;
    public float scale = 1f;
    public bool stickToEdge;
    public bool useRotation;
    public float rotation;
}
