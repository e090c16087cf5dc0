using System.Collections.Generic;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// Base for platform achievements: once initialized it loads the player's achievements, which
	/// arrive through loadedEvent, and sends progress with UpdateAchievement.
	/// </summary>
	public abstract class PlatformAchievements : PlatformFeature
	{
		public SecureEvent<List<Achievement>> loadedEvent { get; private set; } = new SecureEvent<List<Achievement>>();

		protected override void Subscribe()
		{
			base.Subscribe();
			// Added after Initialized, so the platform is set up before the first load.
			initializedEvent.AddListener(Load);
		}

		protected override void Unsubscribe()
		{
			base.Unsubscribe();
			initializedEvent.RemoveListener(Load);
		}

		/// <summary>
		/// Requests the player's achievements; platforms answer through loadedEvent.
		/// </summary>
		protected virtual void Load()
		{
		}

		public virtual void UpdateAchievement(Achievement achievement)
		{
			Logster.Log("Achievements", "Update " + achievement);
		}
	}
}
