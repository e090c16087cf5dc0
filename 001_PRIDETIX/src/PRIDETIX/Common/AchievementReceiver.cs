/*
 * Subscribes at runtime load to the global progress-achievement event and forwards each event's
 * AchievementData and Amount entries to GenericAchievements.ProgressAchievement.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

namespace PRIDETIX.Common
{
    public class AchievementReceiver
    {
        [RuntimeInitializeOnLoadMethod]
        private static void InitializeListener()
        {
            ScriptableObjectSingleton<GlobalReferences>.instance.progressAchievementEvent.AddListener( ProgressAchievementReceived );
        }

        static void ProgressAchievementReceived( GameEventInfo gameEventInfo )
        {
            // These keys must match the ones AchievementSender writes; the cast throws if the
            // stored object is some other type.
            AchievementData data = (AchievementData)gameEventInfo.GetObject( "AchievementData" );
            int amount = gameEventInfo.GetInt( "Amount" );

            GenericAchievements.ProgressAchievement( data, amount );
        }
    }
}
