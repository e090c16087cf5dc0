/*
 * A singleton asset that maps string IDs to item assets; the inventory uses it to save items as
 * IDs and to resolve them back on load. Both lookups return the first matching entry, so each ID
 * and each item should appear only once.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemDatabase", menuName = "PRIDETIX/Singletons/Item Database", order = 0)]
public class ItemDatabase : ScriptableObjectSingleton<ItemDatabase>
{
    [Serializable]
    public class DatabaseEntry
    {
        public string id;
        public ItemData itemData;
    }

    public List<DatabaseEntry> databaseEntries = default;

    public string GetIDFromItem(ItemData itemData)
    {
        return databaseEntries.Find(x => x.itemData == itemData).id;
    }

    public ItemData GetItemFromID(string id)
    {
        return databaseEntries.Find(x => x.id == id).itemData;
    }
}
