using System;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;

/// <summary>
/// Collectables the player owns, each at most once, persisted by their database ids through their own
/// save chunk and cleared on quit to menu. Records and Trinkets are two of these.
/// </summary>
public class OwnedCollection<T>
{
    private readonly string _fileID;
    private readonly string _idsKey;
    private readonly Func<T, string> _toID;
    private readonly Func<string, T> _fromID;
    private SaveChunk _saveChunk;

    public List<T> owned { get; } = new List<T>();
    public SecureEvent<T> collectedEvent { get; } = new SecureEvent<T>();

    public OwnedCollection(string fileID, string idsKey, Func<T, string> toID, Func<string, T> fromID)
    {
        _fileID = fileID;
        _idsKey = idsKey;
        _toID = toID;
        _fromID = fromID;
    }

    /// <summary>
    /// Registers a fresh save chunk and the quit listener; the owners call it once per run.
    /// </summary>
    public void Register()
    {
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);

        Quitting.quitToMenuEvent.AddListener(owned.Clear);
    }

    private void ChunkLoaded()
    {
        owned.Clear();
        foreach (string id in _saveChunk.savableValues.GetStringArray(_idsKey).values)
        {
            owned.Add(_fromID(id));
        }
    }

    private void ChunkSaved()
    {
        List<string> ids = new();
        foreach (T item in owned)
        {
            ids.Add(_toID(item));
        }
        _saveChunk.savableValues.SetStringArray(_idsKey, new(ids.ToArray()));
    }

    public bool Has(T item)
    {
        return owned.Contains(item);
    }

    /// <summary>
    /// Adds an item not owned yet, raises the collected event and saves; returns false for one
    /// already owned.
    /// </summary>
    public bool Collect(T item)
    {
        if (Has(item))
        {
            return false;
        }

        owned.Add(item);
        collectedEvent.Invoke(item);
        Saving.SaveChunk(_saveChunk);
        return true;
    }
}
