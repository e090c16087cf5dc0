/*
 * Maps string ids to trinket assets and back through one list of entries in a shared asset loaded
 * from Resources; each lookup scans the list in order.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TrinketDatabase", menuName = "PRIDETIX/Singletons/Trinket Database", order = 0)]
public class TrinketDatabase : PRIDETIX.Common.Utility.ScriptableObjectSingleton<TrinketDatabase>
{
    [System.Serializable]
    public class DatabaseEntry
    {
        public string id;
        public TrinketData trinketData;
    }

    public List<DatabaseEntry> databaseEntries;

    /// <summary>
    /// Like the stat orb database: ids and trinkets must be present and unique.
    /// </summary>
    public string GetIDFromTrinket(TrinketData trinketData)
    {
        // Find yields the first matching entry, or null when none matches, so an unlisted trinket
        // throws on reading id.
        return databaseEntries.Find(x => x.trinketData == trinketData).id;
    }

    public TrinketData GetTrinketFromID(string id)
    {
        return databaseEntries.Find(x => x.id == id).trinketData;
    }
}
