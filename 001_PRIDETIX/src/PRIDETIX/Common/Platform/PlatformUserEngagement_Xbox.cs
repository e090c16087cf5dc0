using PRIDETIX.Common.Utility;
using Users;

namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// Xbox: the user events that PlatformAchievements_Xbox follows, raised when the app's current
	/// user changes or no user is signed in.
	/// </summary>
	public static class PlatformUserEngagement_Xbox
	{
		public static SecureEvent<User> currentUserChangedEvent { get; private set; } = new SecureEvent<User>();
		public static SecureEvent noUserSignedIn { get; private set; } = new SecureEvent();
	}
}
