/*
 * Keeps the runtime Achievement list and links it to the platform achievement service. At runtime
 * load it builds one fresh Achievement per database entry, starts the platform service and listens
 * for its loaded event, which swaps in the platform's list. Lookups match by AchievementData
 * reference, and Achievement.Progress calls back into UpdateAchievementOnPlatform.
 */
using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace PRIDETIX.Common
{
    public class GenericAchievements
    {
        static List<Achievement> _achievements = new List<Achievement>();

        static PlatformAchievements _platformAchievement;


        [RuntimeInitializeOnLoadMethod]
        static void Initialize()
        {
            _achievements = new List<Achievement>();
            foreach ( var achievementEntry in AchievementDatabase.instance.databaseEntries )
            {
                _achievements.Add( new Achievement( achievementEntry ) );
            }

            _platformAchievement = Platform.Platform.achievements;
            // The null-conditional calls let this run with no platform service, in which case
            // progress stays local only.
            _platformAchievement?.Initialize();
            _platformAchievement?.loadedEvent.AddListener( LoadAchievements );
        }

        static void LoadAchievements( List<Achievement> loadedAchievements )
        {
            foreach ( var loadedAchievement in _achievements)
            {
                loadedAchievement.Reset();
            }

            // Replaces the list wholesale, so database entries absent from the loaded list stop
            // receiving progress.
            _achievements = loadedAchievements;
        }

        public static void ProgressAchievement( AchievementData achievementData, int amount )
        {
            var availableAchievement = _achievements.Find( x => x.achievementData == achievementData );
            if ( availableAchievement != null )
            {
                availableAchievement.Progress( amount );
            }
        }

        public static void UpdateAchievementOnPlatform( AchievementData achievementData )
        {
            var availableAchievement = _achievements.Find( x => x.achievementData == achievementData );
            if ( availableAchievement != null )
            {
                _platformAchievement?.UpdateAchievement( availableAchievement );
            }
        }
    }
}
