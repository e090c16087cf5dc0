using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RecordDatabase", menuName = "PRIDETIX/Singletons/Record Database", order = 0)]
public class RecordDatabase : PRIDETIX.Common.Utility.ScriptableObjectSingleton<RecordDatabase>
{
    [System.Serializable]
    public class DatabaseEntry
    {
        public string id;
        public RecordData RecordData;
    }

    public List<DatabaseEntry> databaseEntries;

    /// <summary>
    /// Like the stat orb database: ids and records must be present and unique.
    /// </summary>
    public string GetIDFromRecord(RecordData recordData)
    {
        return databaseEntries.Find(x => x.RecordData == recordData).id;
    }

    public RecordData GetRecordFromID(string id)
    {
        return databaseEntries.Find(x => x.id == id).RecordData;
    }
}
