/*
 * Singleton asset that maps door ids and DecibelDoorData assets to each other by a linear search
 * over databaseEntries.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DecibelDoorDatabase", menuName = "PRIDETIX/Singletons/Decibel Door Database")]
public class DecibelDoorDatabase : ScriptableObjectSingleton<DecibelDoorDatabase>
{
    public List<DatabaseEntry> databaseEntries;

    public string GetIDFromDecibelDoor(DecibelDoorData decibelDoorData)
    {
        // Find returns null when no entry matches, and reading a field of that result then throws,
        // so both lookups need an existing entry.
        return databaseEntries.Find(x => x.decibelDoorData == decibelDoorData).id;
    }

    public DecibelDoorData GetDecibelDoorFromID(string id)
    {
        return databaseEntries.Find(x => x.id == id).decibelDoorData;
    }

    [System.Serializable]
    public class DatabaseEntry
    {
        public string id;
        public DecibelDoorData decibelDoorData;
    }
}
