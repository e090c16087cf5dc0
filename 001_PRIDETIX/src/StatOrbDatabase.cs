/*
 * Singleton asset that maps string IDs to stat orb assets in both directions by linear search over
 * databaseEntries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StatOrbDatabase", menuName = "PRIDETIX/Singletons/Stat Orb Database", order = 0)]
public class StatOrbDatabase : PRIDETIX.Common.Utility.ScriptableObjectSingleton<StatOrbDatabase>
{
    [System.Serializable]
    public class DatabaseEntry
    {
        public string id;
        public StatOrbData statOrbData;
    }

    public List<DatabaseEntry> databaseEntries;

    /// <summary>
    /// Returns the ID of the first entry holding this asset and expects such an entry to exist.
    /// </summary>
    public string GetIDFromStatOrb(StatOrbData statOrbData)
    {
        var foundEntry = databaseEntries.Find(x => x.statOrbData == statOrbData);

        return foundEntry.id;
    }

    public StatOrbData GetStatOrbFromID(string id)
    {
        var foundEntry = databaseEntries.Find(x => x.id == id);

        return foundEntry.statOrbData;
    }
}
