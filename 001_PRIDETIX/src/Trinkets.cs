using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static list of the trinkets the player owns, each at most once, persisted through its own save
/// chunk.
/// </summary>
public static class Trinkets
{
    private static SaveChunk _saveChunk = default;
    private static string _fileID = "trinkets";

    public static List<TrinketData> ownedTrinkets { get; private set; } = new List<TrinketData>();

    public static SecureEvent<TrinketData> trinketCollectedEvent { get; private set; } = new SecureEvent<TrinketData>();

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
        ownedTrinkets.Clear();
        foreach (string id in _saveChunk.savableValues.GetStringArray("trinketIDs").values)
        {
            ownedTrinkets.Add(ScriptableObjectSingleton<TrinketDatabase>.instance.GetTrinketFromID(id));
        }
    }

    private static void ChunkSaved()
    {
        List<string> ids = new();
        foreach (TrinketData trinket in ownedTrinkets)
        {
            ids.Add(ScriptableObjectSingleton<TrinketDatabase>.instance.GetIDFromTrinket(trinket));
        }
        _saveChunk.savableValues.SetStringArray("trinketIDs", new(ids.ToArray()));
    }

    public static bool HasTrinket(TrinketData trinketData)
    {
        return ownedTrinkets.Contains(trinketData);
    }

    /// <summary>
    /// Adds a trinket not owned yet, raises the collected event and saves; returns false for one
    /// already owned.
    /// </summary>
    public static bool CollectTrinket(TrinketData trinketData)
    {
        if (HasTrinket(trinketData))
        {
            return false;
        }

        ownedTrinkets.Add(trinketData);
        trinketCollectedEvent.Invoke(trinketData);
        Saving.SaveChunk(_saveChunk);
        return true;
    }

    private static void QuitReceived()
    {
        ownedTrinkets.Clear();
    }
}
