using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static list of the records the player owns, each at most once, persisted through its own save
/// chunk.
/// </summary>
public static class Records
{
    private static SaveChunk _saveChunk = default;
    private static string _fileID = "records";

    public static List<RecordData> ownedRecords { get; private set; } = new List<RecordData>();

    public static SecureEvent<RecordData> recordCollectedEvent { get; private set; } = new SecureEvent<RecordData>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private static void ChunkLoaded()
    {
        ownedRecords.Clear();
        foreach (string id in _saveChunk.savableValues.GetStringArray("recordIDs").values)
        {
            ownedRecords.Add(ScriptableObjectSingleton<RecordDatabase>.instance.GetRecordFromID(id));
        }
    }

    private static void ChunkSaved()
    {
        List<string> ids = new();
        foreach (RecordData record in ownedRecords)
        {
            ids.Add(ScriptableObjectSingleton<RecordDatabase>.instance.GetIDFromRecord(record));
        }
        _saveChunk.savableValues.SetStringArray("recordIDs", new(ids.ToArray()));
    }

    public static bool HasRecord(RecordData recordData)
    {
        return ownedRecords.Contains(recordData);
    }

    /// <summary>
    /// Adds a record not owned yet, raises the collected event and saves; returns false for one
    /// already owned.
    /// </summary>
    public static bool CollectRecord(RecordData recordData)
    {
        if (HasRecord(recordData))
        {
            return false;
        }

        ownedRecords.Add(recordData);
        recordCollectedEvent.Invoke(recordData);
        Saving.SaveChunk(_saveChunk);
        return true;
    }

    private static void QuitReceived()
    {
        ownedRecords.Clear();
    }
}
