// Stand-in for the Xbox One text systems plugin, namespace TextSystems (outside code: Xbox One SDK).
using System;
using System.Collections.Generic;
using UnityAOT;
using UnityPlugin;

namespace TextSystems
{
    public static class TextSystemsManager
    {
        public static void Create(int param) { }
    }

    public enum UserPresenceState { Unknown, Online, Away, Offline }

    /// <summary>A rich presence string of the title's service configuration.</summary>
    public class PresenceData
    {
        public string ServiceConfigurationId { get; }
        public string PresenceId { get; }

        internal PresenceData(string serviceConfigurationId, string presenceId)
        {
            ServiceConfigurationId = serviceConfigurationId;
            PresenceId = presenceId;
        }
    }

    public class PresenceRecord
    {
        public string XboxUserId { get; internal set; }
        public UserPresenceState UserState { get; internal set; }
    }

    /// <summary>Presence of each user, kept in memory; operations complete at once.</summary>
    public static class PresenceService
    {
        private static readonly Dictionary<int, bool> _active = new Dictionary<int, bool>();

        public static PresenceData CreatePresenceData(string serviceConfigurationId, string presenceId, string[] presenceTokenIds)
        {
            return new PresenceData(serviceConfigurationId, presenceId);
        }

        public static void SetPresenceAsync(int userId, bool isUserActiveInTitle, PresenceData presenceData, Action<AsyncStatus, ActionAsyncOp> callback)
        {
            _active[userId] = isUserActiveInTitle;
            callback?.Invoke(AsyncStatus.Completed, new ActionAsyncOp(true));
        }

        public static void GetPresenceAsync(int userId, string xboxUserId, Action<PresenceRecord, GetObjectAsyncOp<PresenceRecord>> callback)
        {
            // Presence is looked up only by the local userId, and xboxUserId is just copied into
            // the record, so a user never set reads Offline. The Xbox Live service reports the
            // presence of the user that xboxUserId names.
            _active.TryGetValue(userId, out var active);
            var record = new PresenceRecord { XboxUserId = xboxUserId, UserState = active ? UserPresenceState.Online : UserPresenceState.Offline };
            callback?.Invoke(record, new GetObjectAsyncOp<PresenceRecord>(true));
        }
    }
}
