/*
 * Singleton asset that maps string IDs to mission assets, in both directions, by a linear search
 * of databaseEntries.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

[CreateAssetMenu(fileName = "MissionDatabase", menuName = "PRIDETIX/Singletons/Mission Database", order = 0)]
public class MissionDatabase : ScriptableObjectSingleton<MissionDatabase>
{
    [System.Serializable]
    public class MissionDatabaseEntry
    {
        public string missionID;
        public MissionData missionData;
    }

    public List<MissionDatabaseEntry> databaseEntries;

    public static MissionData FindMissionByID(string missionID)
    {
        // A null or empty ID returns null without searching.
        if (!string.IsNullOrEmpty(missionID))
        {
            // Find returns the first match, so with duplicate IDs the earliest entry wins.
            var value = instance.databaseEntries.Find(x => x.missionID == missionID);

            return value != null ? value.missionData : null;
        }

        return null;
    }

    public static string GetMissionID(MissionData missionData)
    {
        // There is no null guard here, so a null argument matches the first entry whose
        // missionData is unassigned.
        var value = instance.databaseEntries.Find(x => x.missionData == missionData);
        
        return value != null ? value.missionID : null;
    }
}
