using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// Base for the platform's user engagement: which user plays, and whether it can change
	/// mid-game. Once initialized the user is engaged.
	/// </summary>
	public abstract class PlatformUserEngagement : PlatformFeature
	{
		public SecureEvent userEngagedEvent { get; private set; } = new SecureEvent();
		public SecureEvent returnToMainMenuEvent { get; private set; } = new SecureEvent();

		public bool engaged { get; protected set; }

		protected override void Initialized()
		{
		}

		protected virtual void Engage()
		{
			engaged = true;
			userEngagedEvent?.Invoke();
		}

		public virtual bool CanChangeUserMidGame()
		{
			return false;
		}

		public virtual void ChangeUser()
		{
		}

		/// <summary>
		/// A lost user sends the game back to the main menu, where a user is engaged again.
		/// </summary>
		protected virtual void ReturnToMainMenu()
		{
			engaged = false;
			returnToMainMenuEvent?.Invoke();
			Quitting.QuitToMenu();
		}

		/// <summary>
		/// Debug entry point that simulates losing the user.
		/// </summary>
		public void Test_ReturnToMainMenu()
		{
			ReturnToMainMenu();
		}
	}
}
