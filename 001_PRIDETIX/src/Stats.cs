using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// The player's health, luck and power levels. Each stat orb found raises one stat by a level,
/// once; a running consumable adds its strength on top of the raw level. Persisted through its own
/// save chunk.
/// </summary>
public static class Stats
{
    public enum StatType
    {
        Health,
        Luck,
        Power
    }

    /// <summary>
    /// Each zone holds 15 orbs, 45 in all, shared by the three stats.
    /// </summary>
    private const int _maxStatValue = 15;

    private static SaveChunk _saveChunk = default;
    private static string _fileID = "stats";

    private static List<StatOrbData> _collectedStatOrbs = new List<StatOrbData>();

    public static SecureEvent<StatType> statReceivedEvent { get; private set; } = new SecureEvent<StatType>();

    public static int healthRaw { get; private set; }
    public static int luckRaw { get; private set; }
    public static int powerRaw { get; private set; }

    public static int health { get { return healthRaw + Consumables.healthStrength; } }
    public static int luck { get { return luckRaw + Consumables.luckStrength; } }
    public static int power { get { return powerRaw + Consumables.powerStrength; } }

    public static int statsInForest { get { return StatsInZone(MissionData.MissionZone.Forest); } }
    public static int statsInMountain { get { return StatsInZone(MissionData.MissionZone.Mountain); } }
    public static int statsInCity { get { return StatsInZone(MissionData.MissionZone.City); } }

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
        healthRaw = _saveChunk.savableValues.GetInt("health");
        luckRaw = _saveChunk.savableValues.GetInt("luck");
        powerRaw = _saveChunk.savableValues.GetInt("power");

        _collectedStatOrbs.Clear();
        foreach (string id in _saveChunk.savableValues.GetStringArray("statOrbIDs").values)
        {
            _collectedStatOrbs.Add(ScriptableObjectSingleton<StatOrbDatabase>.instance.GetStatOrbFromID(id));
        }
    }

    private static void ChunkSaved()
    {
        _saveChunk.savableValues.SetInt("health", healthRaw);
        _saveChunk.savableValues.SetInt("luck", luckRaw);
        _saveChunk.savableValues.SetInt("power", powerRaw);

        List<string> ids = new();
        foreach (StatOrbData statOrb in _collectedStatOrbs)
        {
            ids.Add(ScriptableObjectSingleton<StatOrbDatabase>.instance.GetIDFromStatOrb(statOrb));
        }
        _saveChunk.savableValues.SetStringArray("statOrbIDs", new(ids.ToArray()));
    }

    public static int GetMaxStatValue(StatType statType)
    {
        return _maxStatValue;
    }

    public static bool HasStatOrb(StatOrbData statOrbData)
    {
        return _collectedStatOrbs.Contains(statOrbData);
    }

    /// <summary>
    /// Raises the stat by one level for an orb not found before; an orb already found, or a stat
    /// at its maximum, changes nothing. Saves right away.
    /// </summary>
    public static bool GainStat(StatType statType, StatOrbData statOrbData)
    {
        if (HasStatOrb(statOrbData) || GetRawValue(statType) >= GetMaxStatValue(statType))
        {
            return false;
        }

        _collectedStatOrbs.Add(statOrbData);
        SetStatValue(statType, GetRawValue(statType) + 1);
        statReceivedEvent.Invoke(statType);
        return true;
    }

    /// <summary>
    /// Sets the raw level, clamped to 0..max, and saves.
    /// </summary>
    public static void SetStatValue(StatType statType, int value)
    {
        value = Mathf.Clamp(value, 0, GetMaxStatValue(statType));
        switch (statType)
        {
            case StatType.Health:
                healthRaw = value;
                break;
            case StatType.Luck:
                luckRaw = value;
                break;
            case StatType.Power:
                powerRaw = value;
                break;
        }
        Saving.SaveChunk(_saveChunk);
    }

    private static int GetRawValue(StatType statType)
    {
        switch (statType)
        {
            case StatType.Health:
                return healthRaw;
            case StatType.Luck:
                return luckRaw;
            default:
                return powerRaw;
        }
    }

    private static int StatsInZone(MissionData.MissionZone zone)
    {
        return _collectedStatOrbs.FindAll(x => x.zone == zone).Count;
    }

    private static void QuitReceived()
    {
        healthRaw = 0;
        luckRaw = 0;
        powerRaw = 0;
        _collectedStatOrbs.Clear();
    }
}
