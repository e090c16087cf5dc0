/*
 * Editor-authored table, loaded as a singleton asset, that maps each EnemyZone to the FMOD
 * snapshot and event paths CombatMusic plays for fights in that zone.
 */
using FMODUnity;
using PRIDETIX.Common.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CombatMusicDatabase", menuName = "PRIDETIX/Singletons/Combat Music Database")]
public class CombatMusicDatabase : ScriptableObjectSingleton<CombatMusicDatabase>
{
    [Serializable]
    public class CombatMusicSet
    {
        public EnemyZone zone;
        [EventRefAttribute]
        public string fmodSnapshot;
        [EventRefAttribute]
        public string fmodEvent;
    }

    public List<CombatMusicSet> combatMusicSets;

    public string GetSnapshotByZone(EnemyZone enemyZone)
    {
        // The first set whose zone matches wins, and every zone queried needs a set, since Find
        // returns null otherwise and reading the field throws.
        return combatMusicSets.Find(x => x.zone == enemyZone).fmodSnapshot;
    }

    public string GetEventByZone(EnemyZone enemyZone)
    {
        return combatMusicSets.Find(x => x.zone == enemyZone).fmodEvent;
    }
}
