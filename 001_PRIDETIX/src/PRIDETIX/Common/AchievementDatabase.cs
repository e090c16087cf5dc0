/*
 * Singleton asset listing achievement definitions, with a lookup by id string.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

namespace PRIDETIX.Common
{
    [CreateAssetMenu( fileName = "AchievementDatabase", menuName = "PRIDETIX/Singletons/Achievement Database", order = 0 )]
    public class AchievementDatabase : ScriptableObjectSingleton<AchievementDatabase>
    {
        public List<AchievementData> databaseEntries;


        /// <summary>
        /// Returns the first entry whose id matches, or null for a null, empty or unknown id.
        /// </summary>
        public static AchievementData FindAchievementByID( string achievementID )
        {
            if ( !string.IsNullOrEmpty( achievementID ) )
            {
                return instance.databaseEntries.Find( x => x.id == achievementID );
            }

            return null;
        }
    }
}
