// Stand-in for the Xbox One users plugin, namespace Users (outside code: Xbox One SDK).
namespace Users
{
    /// <summary>A signed-in console user.</summary>
    public class User
    {
        public int Id { get; }
        /// <summary>Xbox user id.</summary>
        public string UID { get; }
        /// <summary>Gamertag.</summary>
        public string OnlineID { get; }
    }

    /// <summary>No user is signed in.</summary>
    public static class UsersManager
    {
        private static User _appCurrentUser;

        public static bool IsSomeoneSignedIn { get { return _appCurrentUser != null; } }

        public static User GetAppCurrentUser()
        {
            return _appCurrentUser;
        }
    }
}
