using UnityEngine;

/// <summary>
/// The graphics quality level and the draw distance that goes with it, which the LOD effect reads
/// every frame.
/// </summary>
public static class Quality
{
    public enum QualityLevel
    {
        Low,
        Medium,
        High
    }

    private static readonly float[] _lodDistances = { 200f, 250f, 300f };

    public static QualityLevel qualityLevel { get; private set; } = QualityLevel.High;

    /// <summary>
    /// Added to the level's draw distance (trailer tools zoom it; cinematics reset it to 0).
    /// </summary>
    public static float lodDistanceModifier { get; private set; }

    public static float lodDistance { get { return _lodDistances[(int)qualityLevel] + lodDistanceModifier; } }

    public static void SetQualityLevel(QualityLevel newQualityLevel)
    {
        qualityLevel = newQualityLevel;
        // The engine's quality levels are named Low, Medium and High in the same order.
        QualitySettings.SetQualityLevel((int)newQualityLevel, true);
    }

    public static void SetLodDistanceModifier(float newModifier)
    {
        lodDistanceModifier = newModifier;
    }
}
