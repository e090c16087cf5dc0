/*
 * Wraps a single OwnedCollection of records and exposes its owned list, its collected event, a
 * membership test and a collect call. Initialize registers the collection before the splash
 * screen, before any scene loads.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static list of the records the player owns, each at most once, persisted through its own save
/// chunk.
/// </summary>
public static class Records
{
    /// <summary>
    /// The two converters map a record to its RecordDatabase id and back through the database
    /// singleton, so the collection can work with string ids.
    /// </summary>
    private static readonly OwnedCollection<RecordData> _records = new OwnedCollection<RecordData>("records", "recordIDs",
        r => ScriptableObjectSingleton<RecordDatabase>.instance.GetIDFromRecord(r),
        id => ScriptableObjectSingleton<RecordDatabase>.instance.GetRecordFromID(id));

    public static List<RecordData> ownedRecords { get { return _records.owned; } }

    public static SecureEvent<RecordData> recordCollectedEvent { get { return _records.collectedEvent; } }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        _records.Register();
    }

    public static bool HasRecord(RecordData recordData)
    {
        return _records.Has(recordData);
    }

    public static bool CollectRecord(RecordData recordData)
    {
        return _records.Collect(recordData);
    }
}
