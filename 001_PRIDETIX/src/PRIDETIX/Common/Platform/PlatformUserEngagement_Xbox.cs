using PRIDETIX.Common.Utility;
using Users;

namespace PRIDETIX.Common.Platform
{
	/// <summary>
	/// Xbox: waits for a signed-in user, engages the app's current user and tells achievements
	/// when the user changes or signs out.
	/// </summary>
	public class PlatformUserEngagement_Xbox : PlatformUserEngagement
	{
		public static SecureEvent<User> currentUserChangedEvent { get; private set; } = new SecureEvent<User>();
		public static SecureEvent noUserSignedIn { get; private set; } = new SecureEvent();

		public User currentUser { get; private set; }

		public PlatformUserEngagement_Xbox()
		{
			_initPredicate = () => UsersManager.IsSomeoneSignedIn;
			Initialize();
		}

		protected override void Initialized()
		{
			base.Initialized();
			Engage();
		}

		protected override void Engage()
		{
			User user = UsersManager.GetAppCurrentUser();
			if (user == null)
			{
				noUserSignedIn?.Invoke();
				return;
			}

			if (user != currentUser)
			{
				currentUser = user;
				currentUserChangedEvent?.Invoke(user);
			}

			base.Engage();
		}

		public override bool CanChangeUserMidGame()
		{
			return true;
		}

		/// <summary>
		/// Takes up whichever user is now the app's current one.
		/// </summary>
		public override void ChangeUser()
		{
			Engage();
		}

		protected override void ReturnToMainMenu()
		{
			currentUser = null;
			noUserSignedIn?.Invoke();
			base.ReturnToMainMenu();
		}
	}
}
