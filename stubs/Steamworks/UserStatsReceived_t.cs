// Stand-in for Steamworks.UserStatsReceived_t and EResult (outside code: Steamworks.NET).
namespace Steamworks
{
    /// <summary>Sent when the current user's stats and achievements have been received.</summary>
    public struct UserStatsReceived_t
    {
        public EResult m_eResult;
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }
}
