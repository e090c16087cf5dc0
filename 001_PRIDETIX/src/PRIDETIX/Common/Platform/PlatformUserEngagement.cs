namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// Base for the platform's user engagement: which user plays, and whether it can change
	/// mid-game. Once initialized the user is engaged.
	/// </summary>
	public abstract class PlatformUserEngagement : PlatformFeature
	{
		public bool engaged { get; protected set; }

		protected override void Initialized()
		{
		}

		protected virtual void Engage()
		{
			engaged = true;
		}

		public virtual bool CanChangeUserMidGame()
		{
			return false;
		}

		public virtual void ChangeUser()
		{
		}

		/// <summary>
		/// A lost user quits the game to the main menu, where a user is engaged again.
		/// </summary>
		protected virtual void ReturnToMainMenu()
		{
			engaged = false;
			GlobalReferences.instance.quitToMenuEvent?.Invoke();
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
