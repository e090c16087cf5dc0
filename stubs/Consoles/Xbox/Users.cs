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

        public User(int id, string uid, string onlineId)
        {
            Id = id;
            UID = uid;
            OnlineID = onlineId;
        }
    }

    /// <summary>No user is signed in until a test or host signs one in with SetAppCurrentUser.</summary>
    public static class UsersManager
    {
        private static User _appCurrentUser;

        public static bool IsSomeoneSignedIn { get { return _appCurrentUser != null; } }

        public static User GetAppCurrentUser()
        {
            return _appCurrentUser;
        }

        /// <summary>Stand-in only: signs a user in as the app's current user, or out with null.</summary>
        public static void SetAppCurrentUser(User user)
        {
            _appCurrentUser = user;
        }
    }
}
