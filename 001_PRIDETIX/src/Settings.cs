/// <summary>
/// The player's option values for this run; the options elements set them and keep them in the
/// options save chunk.
/// </summary>
public static class Settings
{
    /// <summary>
    /// 0 to 9; 4 is neutral exposure.
    /// </summary>
    public static int brightness = 4;

    /// <summary>
    /// 0 to 9; 4 is a multiplier of 1.
    /// </summary>
    public static int cameraSensitivity = 4;

    public static int musicVolume = 9;
    public static int soundFXVolume = 9;

    /// <summary>
    /// Options index: 0 High, 1 Medium, 2 Low.
    /// </summary>
    public static int quality = 0;

    /// <summary>
    /// Whether controllers rumble.
    /// </summary>
    public static bool rumple = true;
}
