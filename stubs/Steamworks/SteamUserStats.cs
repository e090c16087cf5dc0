// Stand-in for Steamworks.SteamUserStats (outside code: Steamworks.NET).
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// The current user's stats and achievements, kept in memory. As in Steam, they can be read
    /// and written once RequestCurrentStats has delivered them; every name counts as defined,
    /// since the stand-in has no app configuration.
    /// </summary>
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> _stats = new Dictionary<string, int>();
        private static readonly Dictionary<string, bool> _achievements = new Dictionary<string, bool>();
        private static bool _received;

        /// <summary>Delivers the stats at once through Callback&lt;UserStatsReceived_t&gt;.</summary>
        public static bool RequestCurrentStats()
        {
            _received = true;
            Callback<UserStatsReceived_t>.Dispatch(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>Number of achievements known so far (those set or read).</summary>
        public static uint GetNumAchievements()
        {
            return (uint)_achievements.Count;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!_received || string.IsNullOrEmpty(pchName)) return false;
            if (!_achievements.TryGetValue(pchName, out pbAchieved)) _achievements[pchName] = false;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!_received || string.IsNullOrEmpty(pchName)) return false;
            _achievements[pchName] = true;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!_received || string.IsNullOrEmpty(pchName)) return false;
            _stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!_received || string.IsNullOrEmpty(pchName)) return false;
            _stats[pchName] = nData;
            return true;
        }

        /// <summary>Shows Steam's progress notice; changes no stat.</summary>
        public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
        {
            return _received && !string.IsNullOrEmpty(pchName) && nCurProgress < nMaxProgress;
        }

        /// <summary>Uploads what was set; in memory the values are already kept.</summary>
        public static bool StoreStats()
        {
            return _received;
        }

        /// <summary>Clears every stat, and the achievements too when asked.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            _stats.Clear();
            if (bAchievementsToo) _achievements.Clear();
            return _received;
        }
    }
}
