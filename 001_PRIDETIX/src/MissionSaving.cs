/*
 * Registers one save chunk before the splash screen; the saving system then calls ChunkSaved to
 * write the log as three parallel arrays and ChunkLoaded to read them back. The arrays stay
 * aligned by index because each written entry adds to all three at once or to none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves the mission log under "missions" (each mission's database ID, state and new flag, and the
/// selected mission) and on load hands the rebuilt log to Missions.ReplaceAllMissions.
/// </summary>
public static class MissionSaving
{
    private static SaveChunk _saveChunk = default;
    private static string _fileID = "missions";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        // The chunk exists only after Initialize has run; the two handlers rely on it.
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);
    }

    private static void ChunkSaved()
    {
        List<string> ids = new();
        List<int> states = new();
        List<bool> isNew = new();

        // A mission missing from the database cannot be found again on load, so it is not written.
        foreach (Missions.MissionLogEntry entry in Missions.missionLog)
        {
            string id = MissionDatabase.GetMissionID(entry.missionData);
            if (id != null)
            {
                ids.Add(id);
                states.Add((int)entry.missionState);
                isNew.Add(entry.isNew);
            }
        }

        _saveChunk.savableValues.SetStringArray("missionIDs", new(ids.ToArray()));
        _saveChunk.savableValues.SetIntArray("states", new(states.ToArray()));
        _saveChunk.savableValues.SetBoolArray("isNew", new(isNew.ToArray()));
        _saveChunk.savableValues.SetString("selected", MissionDatabase.GetMissionID(Missions.selectedMission));
    }

    private static void ChunkLoaded()
    {
        string[] ids = _saveChunk.savableValues.GetStringArray("missionIDs").values;
        int[] states = _saveChunk.savableValues.GetIntArray("states").values;
        bool[] isNew = _saveChunk.savableValues.GetBoolArray("isNew").values;

        List<Missions.MissionLogEntry> missionLog = new();
        // Reading stops at the shorter of ids and states, so 3 ids with 2 states loads at most 2
        // missions.
        for (int i = 0; i < ids.Length && i < states.Length; i++)
        {
            MissionData missionData = MissionDatabase.FindMissionByID(ids[i]);
            // Ids no longer in the database are skipped, so the rebuilt log can be shorter than
            // the saved one.
            if (missionData != null)
            {
                // A missing new flag, when isNew is shorter than ids, reads as false.
                missionLog.Add(new Missions.MissionLogEntry
                {
                    missionData = missionData,
                    missionState = (Missions.MissionState)states[i],
                    isNew = i < isNew.Length && isNew[i]
                });
            }
        }

        Missions.ReplaceAllMissions(missionLog);
        Missions.SetSelectedMission(MissionDatabase.FindMissionByID(_saveChunk.savableValues.GetString("selected")));
    }
}
