/*
 * Looks up an achievement by id and raises the global progress-achievement event carrying it and
 * an amount, which AchievementReceiver turns into progress.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

namespace PRIDETIX.Common
{
    public class AchievementSender
    {
        public void Send( string id, int amount )
        {
            var achievementGameEvent = new GameEventTrigger();
            achievementGameEvent.gameEventData = ScriptableObjectSingleton<GlobalReferences>.instance.progressAchievementEvent;

            var achievement = AchievementDatabase.FindAchievementByID( id );
            // Unknown or empty ids are logged and dropped without raising the event.
            if ( achievement == null )
            {
                Logster.Log( "Achievements", id + " Does not exist in the db" );
                return;
            }

            // The "AchievementData" and "Amount" keys are the ones AchievementReceiver reads back.
            GameEventTrigger.ObjectIDPair data = new GameEventTrigger.ObjectIDPair();
            data.id = "AchievementData";
            data.value = achievement;

            GameEventTrigger.IntIDPair dataAmount = new GameEventTrigger.IntIDPair();
            dataAmount.id = "Amount";
            dataAmount.value = amount;

            achievementGameEvent.objects.Add( data );
            achievementGameEvent.ints.Add( dataAmount );

            achievementGameEvent.Trigger( true );
        }
    }
}
