using System.Collections.Generic;
using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Registry of the save chunks. Saving a chunk raises its save event so the owner fills its
/// values, then writes them as JSON through Platform.serialization; a load reads the JSON back
/// into the chunk and raises its load event.
/// </summary>
public static class Saving
{
    /// <summary>
    /// A save slot; a chunk id that is not already a full "saving." key is stored under the slot.
    /// </summary>
    public class Slot
    {
        public int slotNumber { get; private set; }
        public string fullSlotID { get { return "saving.slot" + slotNumber; } }

        public Slot(int newSlotNumber)
        {
            slotNumber = newSlotNumber;
        }

        public string GetChunkKey(string chunkId)
        {
            return chunkId.StartsWith("saving.") ? chunkId : fullSlotID + "." + chunkId;
        }
    }

    public static Slot activeSlot { get; private set; } = new Slot(1);
    public static SecureEvent activeSlotLoadedEvent { get; private set; } = new SecureEvent();

    private static readonly List<SaveChunk> _saveChunks = new List<SaveChunk>();
    private static readonly HashSet<string> _loadedKeys = new HashSet<string>();
    private static PlatformSerialization _serialization;

    /// <summary>
    /// Starts each run with no chunks; their owners register from their own start-up hooks.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void Initialize()
    {
        _saveChunks.Clear();
        _loadedKeys.Clear();
    }

    public static void AddSaveChunk(SaveChunk saveChunk)
    {
        if (saveChunk != null && !_saveChunks.Contains(saveChunk))
        {
            _saveChunks.Add(saveChunk);
        }
    }

    public static void RemoveSaveChunk(SaveChunk saveChunk)
    {
        _saveChunks.Remove(saveChunk);
    }

    public static void SaveChunk(SaveChunk saveChunk)
    {
        if (saveChunk == null || !Connect())
        {
            return;
        }

        if (saveChunk.savableValues == null)
        {
            saveChunk.savableValues = new SaveChunk.SavableValues();
        }

        saveChunk.chunkSaveEvent?.Invoke();
        _serialization.Save(activeSlot.GetChunkKey(saveChunk.id), JsonUtility.ToJson(saveChunk.savableValues));
    }

    /// <summary>
    /// Saves every registered chunk.
    /// </summary>
    public static void SaveActiveSlot()
    {
        foreach (SaveChunk saveChunk in _saveChunks.ToArray())
        {
            SaveChunk(saveChunk);
        }
    }

    public static void LoadChunk(SaveChunk saveChunk)
    {
        if (saveChunk == null || !Connect())
        {
            return;
        }

        // A chunk not registered yet still receives its own load (platforms that answer at once).
        bool registered = _saveChunks.Contains(saveChunk);
        AddSaveChunk(saveChunk);
        _serialization.Load(new[] { activeSlot.GetChunkKey(saveChunk.id) });
        if (!registered)
        {
            RemoveSaveChunk(saveChunk);
        }
    }

    /// <summary>
    /// Loads every registered chunk once (a chunk the platform already brought along is not read
    /// again), then raises activeSlotLoadedEvent.
    /// </summary>
    public static void LoadActiveSlot()
    {
        if (!Connect())
        {
            return;
        }

        _loadedKeys.Clear();
        foreach (SaveChunk saveChunk in _saveChunks.ToArray())
        {
            if (!_loadedKeys.Contains(activeSlot.GetChunkKey(saveChunk.id)))
            {
                LoadChunk(saveChunk);
            }
        }

        activeSlotLoadedEvent?.Invoke();
    }

    /// <summary>
    /// Deletes the slot's stored chunks; the options are kept, as they belong to no game.
    /// </summary>
    public static void DeleteActiveSlot()
    {
        if (!Connect())
        {
            return;
        }

        foreach (SaveChunk saveChunk in _saveChunks)
        {
            string key = activeSlot.GetChunkKey(saveChunk.id);
            if (key != GameOptions.saveChunk?.id && _serialization.ChunkExists(key))
            {
                _serialization.Delete(key);
            }
        }
    }

    /// <summary>
    /// Follows Platform.serialization, which Platform.Initialize may replace.
    /// </summary>
    private static bool Connect()
    {
        if (_serialization != Platform.serialization)
        {
            _serialization?.dataLoadedEvent.RemoveListener(DataLoaded);
            _serialization = Platform.serialization;
            _serialization?.dataLoadedEvent.AddListener(DataLoaded);
        }

        return _serialization != null;
    }

    /// <summary>
    /// Empty data (a key that was never written) loads nothing.
    /// </summary>
    private static void DataLoaded(string key, string json)
    {
        _loadedKeys.Add(key);
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        foreach (SaveChunk saveChunk in _saveChunks.ToArray())
        {
            if (activeSlot.GetChunkKey(saveChunk.id) == key)
            {
                saveChunk.savableValues = JsonUtility.FromJson<SaveChunk.SavableValues>(json);
                saveChunk.chunkLoadEvent?.Invoke();
            }
        }
    }
}
