// Stand-in for the Xbox One data platform plugin, namespace DataPlatform (outside code: Xbox One SDK).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityAOT;
using UnityPlugin;

namespace DataPlatform
{
    public static class DataPlatformPlugin
    {
        public static void InitializePlugin(int param) { }
    }

    public enum AchievementType { All }
    public enum AchievementOrderBy { TitleId }
    public enum AchievementProgressState { NotStarted, InProgress, Achieved }
    public enum NotificationPositionHint { TopCenter }

    public class AchievementRequirement
    {
        public string CurrentProgressValue { get; internal set; }
    }

    public class AchievementProgression
    {
        public AchievementRequirement[] Requirements { get; internal set; }
    }

    /// <summary>One achievement of a user, with its progress in percent.</summary>
    public class AchievementEntry
    {
        public string Id { get; internal set; }
        public AchievementProgressState ProgressState { get; internal set; }
        public AchievementProgression Progression { get; internal set; }
    }

    public class AchievementsResult
    {
        public AchievementEntry[] Items { get; internal set; }
    }

    public class AchievementUnlockedEventArgs
    {
        public string AchievementId { get; internal set; }
        public string UID { get; internal set; }
    }

    /// <summary>
    /// Achievements of each user, kept in memory as percent complete (it never goes down).
    /// Operations complete at once; they fail until Create has been called.
    /// </summary>
    public static class AchievementsManager
    {
        private static readonly Dictionary<string, Dictionary<string, uint>> _progress = new Dictionary<string, Dictionary<string, uint>>();
        private static bool _created;

        public static event Action<AchievementUnlockedEventArgs> OnUnlockNotifications;

        public static void Create()
        {
            _created = true;
        }

        public static void GetAchievementsForTitleIdAsync(int userId, string uid, uint titleId, AchievementType type, bool unlockedOnly,
            AchievementOrderBy orderBy, uint skipItems, uint maxItems, Action<AchievementsResult, GetObjectAsyncOp<AchievementsResult>> callback)
        {
            // Only achievements given progress through UpdateAchievementAsync are listed here,
            // ordered by id. The titleId, type and orderBy arguments are ignored. The Xbox Live
            // service instead lists every achievement the title defines, including ones not yet
            // started.
            var items = Progress(uid)
                .Where(p => !unlockedOnly || p.Value >= 100)
                .OrderBy(p => p.Key, StringComparer.Ordinal)
                .Skip((int)skipItems)
                .Take(maxItems == 0 ? int.MaxValue : (int)maxItems)
                .Select(p => new AchievementEntry
                {
                    Id = p.Key,
                    ProgressState = p.Value >= 100 ? AchievementProgressState.Achieved : p.Value > 0 ? AchievementProgressState.InProgress : AchievementProgressState.NotStarted,
                    Progression = new AchievementProgression { Requirements = new[] { new AchievementRequirement { CurrentProgressValue = p.Value.ToString() } } },
                })
                .ToArray();
            callback?.Invoke(_created ? new AchievementsResult { Items = items } : null, new GetObjectAsyncOp<AchievementsResult>(_created));
        }

        public static void UpdateAchievementAsync(int userId, string uid, string achievementId, uint percentComplete, Action<AsyncStatus, ActionAsyncOp> callback)
        {
            if (!_created || string.IsNullOrEmpty(achievementId))
            {
                callback?.Invoke(AsyncStatus.Error, new ActionAsyncOp(false));
                return;
            }

            var progress = Progress(uid);
            progress.TryGetValue(achievementId, out var old);
            var value = Math.Min(100u, Math.Max(old, percentComplete));
            progress[achievementId] = value;
            callback?.Invoke(AsyncStatus.Completed, new ActionAsyncOp(true));

            if (old < 100 && value >= 100)
            {
                OnUnlockNotifications?.Invoke(new AchievementUnlockedEventArgs { AchievementId = achievementId, UID = uid });
            }
        }

        private static Dictionary<string, uint> Progress(string uid)
        {
            var key = uid ?? string.Empty;
            if (!_progress.TryGetValue(key, out var progress)) _progress[key] = progress = new Dictionary<string, uint>();
            return progress;
        }
    }

    /// <summary>Where the console shows its notices.</summary>
    public static class NotificationManager
    {
        public static NotificationPositionHint positionHint { get; private set; }

        public static void SetNotificationPositionHint(NotificationPositionHint hint)
        {
            positionHint = hint;
        }
    }
}
