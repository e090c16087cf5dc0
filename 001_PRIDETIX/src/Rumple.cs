using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;

/// <summary>
/// Shakes the pad of the given player index through the platform's rumble feature, while the
/// rumble option is on.
/// </summary>
public static class Rumple
{
    public static void PerformRumple(int controllerIndex, float power)
    {
        if (Settings.rumple && Platform.rumble != null && power > 0f)
            CoroutineRunner.RunCoroutine(Platform.rumble.Rumble(controllerIndex, power));
    }
}
