using UnityEngine;

// The attribute class must be derived from PropertyAttribute
public class CurveAttribute : PropertyAttribute
{
    /// <summary>
    /// Channels take Unity's 0 to 1 float range, not 0 to 255.
    /// </summary>
    public Color color;

    // The property attribute can have its own constructor
    public CurveAttribute(float r, float g, float b)
    {
        color = new Color(r,g,b);

    }
}
