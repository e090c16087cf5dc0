/*
 * Keeps the custom values in a save chunk registered before the splash screen: saving writes them
 * as two parallel arrays, and loading rebuilds a dictionary from those arrays and replaces every
 * custom value with it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves the custom values under "customValues" (each value's id and amount) and on load hands the
/// rebuilt dictionary to CustomValues.ReplaceAllValues.
/// </summary>
public static class CustomValuesSaving
{
    private static SaveChunk _saveChunk = default;
    private static string _fileID = "customValues";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);
    }

    private static void ChunkSaved()
    {
        // Keys and Values of the same dictionary enumerate in matching order, so ids[i] pairs with
        // values[i].
        _saveChunk.savableValues.SetStringArray("ids", new(new List<string>(CustomValues.values.Keys).ToArray()));
        _saveChunk.savableValues.SetIntArray("values", new(new List<int>(CustomValues.values.Values).ToArray()));
    }

    private static void ChunkLoaded()
    {
        string[] ids = _saveChunk.savableValues.GetStringArray("ids").values;
        int[] values = _saveChunk.savableValues.GetIntArray("values").values;

        Dictionary<string, int> customValues = new();
        // Stops at the shorter array, so extra entries in a mismatched save are dropped.
        for (int i = 0; i < ids.Length && i < values.Length; i++)
        {
            // A later duplicate id overwrites an earlier one.
            customValues[ids[i]] = values[i];
        }

        CustomValues.ReplaceAllValues(customValues);
    }
}
