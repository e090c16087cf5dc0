using TMPro;
using UnityEngine;

/// <summary>
/// A world point that the HUD marks on screen, with an arrow when it is off screen. Sprites and a
/// distance-text tint may override the HUD's defaults; displayType picks which player sees it.
/// </summary>
public class Waypoint
{
    public enum DisplayType
    {
        AllPlayers,
        Player1,
        Player2
    }

    public Vector3 position;
    public DisplayType displayType = DisplayType.AllPlayers;
    public Sprite overrideSprite;
    public Sprite overrideArrowSprite;
    public VertexGradient overrideVertexGradient = new VertexGradient(Color.white);

    /// <summary>
    /// True once either override sprite is set; the HUD then uses the overrides and the tint.
    /// </summary>
    public bool usesOverrides { get { return overrideSprite != null || overrideArrowSprite != null; } }

    public Waypoint(Vector3 newPosition)
    {
        position = newPosition;
    }

    public Waypoint(Vector3 newPosition, Sprite newOverrideSprite, Sprite newOverrideArrowSprite)
    {
        position = newPosition;
        overrideSprite = newOverrideSprite;
        overrideArrowSprite = newOverrideArrowSprite;
    }
}
