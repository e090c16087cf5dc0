/*
 * Creates the shared platform feature objects at startup and exposes them through static
 * properties that only this class can set. Nothing here calls Initialize on them, and richPresence
 * and rumble are never assigned, so they read as null.
 */
using UnityEngine;

namespace PRIDETIX.Common.Platform
{
public static class Platform
{
    public static PlatformSerialization serialization { get; private set; }
    public static PlatformAchievements achievements { get; private set; }
    public static PlatformRichPresence richPresence { get; private set; }
    public static PlatformUserEngagement userEngagement { get; private set; }
    public static PlatformSuspension suspension { get; private set; }
    public static IPlatformVideoPlayer videoPlayer { get; private set; }
    public static PlatformRumble rumble { get; private set; }

	/// <summary>
	/// SubsystemRegistration runs this once, before the first scene loads, so the properties are
	/// filled before scene scripts can read them.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	public static void Initialize()
    {
        serialization = new PlatformSerialization_PC();
        achievements = new PlatformAchievements_PC();
        suspension = new PlatformSuspension_Xbox();
        userEngagement = new PlatformUserEngagement_PC();
        videoPlayer = new PlatformVideoPlayer_Unity();
	}
}
}
