/*
 * Keeps a list of found places, one entry per id, and writes it to and reads it from a save chunk.
 * AddOrUpdatePOI inserts or overwrites by id. ChunkSaved flattens the list into three parallel
 * arrays: ids, type numbers, and positions as floats. ChunkLoaded rebuilds the list from those
 * arrays. Initialize registers the chunk with Saving and empties the list on quit to menu.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// Static record of the places the player has found (one entry per id), saved under
/// "pointsOfInterest" so the map can show them.
/// </summary>
public static class PointsOfInterest
{
    public class PointOfInterest
    {
        public string id;
        public PointOfInterestType type;
        public Vector3 worldPosition;
    }

    public static List<PointOfInterest> pointsOfInterest { get; private set; } = new List<PointOfInterest>();

    private static SaveChunk _saveChunk;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        pointsOfInterest.Clear();
        Quitting.quitToMenuEvent.AddListener(pointsOfInterest.Clear);

        _saveChunk = new SaveChunk("pointsOfInterest");
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        Saving.AddSaveChunk(_saveChunk);
    }

    public static void AddOrUpdatePOI(DecibelDoorData decibelDoorData)
    {
        AddOrUpdatePOI(decibelDoorData.id, PointOfInterestType.DecibelDoor, decibelDoorData.worldPosition);
    }

    public static void AddOrUpdatePOI(string id, PointOfInterestType type, Vector3 worldPosition)
    {
        // The lookup is a linear search by id, so a known id updates its entry instead of adding a
        // second one.
        PointOfInterest poi = pointsOfInterest.Find(x => x.id == id);
        if (poi == null)
        {
            poi = new PointOfInterest { id = id };
            pointsOfInterest.Add(poi);
        }
        poi.type = type;
        poi.worldPosition = worldPosition;
    }

    public static void SavePointsOfInterest()
    {
        Saving.SaveChunk(_saveChunk);
    }

    private static void ChunkSaved()
    {
        List<string> ids = new List<string>();
        List<int> types = new List<int>();
        List<float> positions = new List<float>();
        foreach (PointOfInterest poi in pointsOfInterest)
        {
            ids.Add(poi.id);
            types.Add((int)poi.type);
            // The loader reads three floats per entry, so entry i's coordinates sit at 3i, 3i+1
            // and 3i+2; for example, i=1 uses indexes 3, 4 and 5.
            positions.AddRange(poi.worldPosition.ToFloatArray());
        }
        _saveChunk.savableValues.SetStringArray("ids", new SaveChunk.StringArray(ids.ToArray()));
        _saveChunk.savableValues.SetIntArray("types", new SaveChunk.IntArray(types.ToArray()));
        _saveChunk.savableValues.SetFloatArray("positions", new SaveChunk.FloatArray(positions.ToArray()));
    }

    private static void ChunkLoaded()
    {
        // Loading replaces the list rather than merging into it.
        pointsOfInterest.Clear();
        string[] ids = _saveChunk.savableValues.GetStringArray("ids").values;
        int[] types = _saveChunk.savableValues.GetIntArray("types").values;
        float[] positions = _saveChunk.savableValues.GetFloatArray("positions").values;
        // The loop stops at the shortest array. With 2 ids, 2 types and 5 floats, only i=0 loads,
        // since 1*3+2=5 is not below 5.
        for (int i = 0; i < ids.Length && i < types.Length && i * 3 + 2 < positions.Length; i++)
        {
            float[] position = { positions[i * 3], positions[i * 3 + 1], positions[i * 3 + 2] };
            // Because this goes through AddOrUpdatePOI, an id repeated in the save keeps only its
            // last type and position.
            AddOrUpdatePOI(ids[i], (PointOfInterestType)types[i], position.ToVector3());
        }
    }
}
