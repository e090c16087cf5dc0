/*
 * Holds the item inventory as a static list of item and count pairs, stored through its own save
 * chunk and cleared on quitting to the menu. Items change through AddItem and RemoveItem, which
 * are called directly or from the global gain-item and remove-item game events. Every such call
 * requests a save at once. On save, the list is flattened into two parallel arrays, counts and
 * item IDs, with each ID looked up in the item database. On load, those arrays are read back index
 * by index and turned into item assets again.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class Inventory
{
    /// <summary>
    /// One stack of an item. AddItem adds to an existing entry for the same asset instead of
    /// creating another.
    /// </summary>
    public class InventoryItem
    {
        public ItemData itemData;
        public int count;
    }

    private static SaveChunk _saveChunk = default;
    private static string _fileID = "inventory";

    public static List<InventoryItem> inventoryItems { get; private set; } = new List<InventoryItem>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    private static void Initialize()
    {
        // Save chunk
        _saveChunk = new(_fileID);
        _saveChunk.chunkSaveEvent.AddListener(ChunkSaved);
        _saveChunk.chunkLoadEvent.AddListener(ChunkLoaded);
        Saving.AddSaveChunk(_saveChunk);

        // Game events
        ScriptableObjectSingleton<GlobalReferences>.instance.gainItemEvent.AddListener(GainItemReceived);
        ScriptableObjectSingleton<GlobalReferences>.instance.removeItemEvent.AddListener(RemoveItemReceived);
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private static void ChunkLoaded()
    {
        if (_saveChunk != null)
        {
            inventoryItems.Clear();

            SaveChunk.IntArray counts = _saveChunk.savableValues.GetIntArray("counts");
            SaveChunk.StringArray ids = _saveChunk.savableValues.GetStringArray("itemIDs");

            // The counts array drives the loop, so the ID at the same index must describe the same
            // stack. This matches the order in which ChunkSaved writes both arrays.
            for (int i = 0; i < counts.values.Length; i++)
            {
                inventoryItems.Add(new()
                {
                    count = counts.values[i],
                    itemData = ScriptableObjectSingleton<ItemDatabase>.instance.GetItemFromID(ids.values[i])
                });
            }
        }
    }

    private static void ChunkSaved()
    {
        if (_saveChunk != null)
        {
            List<int> counts = new();
            List<string> ids = new();

            foreach (InventoryItem item in inventoryItems)
            {
                counts.Add(item.count);
                ids.Add(ScriptableObjectSingleton<ItemDatabase>.instance.GetIDFromItem(item.itemData));
            }

            _saveChunk.savableValues.SetIntArray("counts", new(counts.ToArray()));
            _saveChunk.savableValues.SetStringArray("itemIDs", new(ids.ToArray()));
        }
    }

    public static void AddItem(ItemData item)
    {
        AddItem(item, 1);
    }

    /// <summary>
    /// Every entry that holds this item gets the count added, and a new entry is appended only when
    /// none matched. Example: holding 2 potions, AddItem(potion, 3) leaves one entry with a count
    /// of 5.
    /// </summary>
    public static void AddItem(ItemData item, int count)
    {
        bool add = true;
        foreach (InventoryItem inv in inventoryItems)
        {
            if (inv.itemData == item)
            {
                add = false;
                inv.count += count;
            }
        }

        if (add)
        {
            inventoryItems.Add(new InventoryItem()
            {
                itemData = item,
                count = count,
            });
        }
        Saving.SaveChunk(_saveChunk);
    }

    public static void RemoveItem(ItemData item)
    {
        RemoveItem(item, 1);
    }

    /// <summary>
    /// The count is subtracted, and the entry is dropped once it reaches zero or below. So removing
    /// 5 from a stack of 3 removes the entry instead of leaving a negative count. Removing an item
    /// that is not held changes nothing, but a save is still requested.
    /// </summary>
    public static void RemoveItem(ItemData item, int count)
    {
        // Iterate backwards to avoid index errors when removing from the list
        for (int i = inventoryItems.Count - 1; i >= 0; i--)
        {
            InventoryItem inv = inventoryItems[i];
            if (inv.itemData == item)
            {
                inv.count -= count;

                if (inv.count <= 0)
                {
                    inventoryItems.RemoveAt(i);
                }   
            }
        }
        Saving.SaveChunk(_saveChunk);
    }

    /// <summary>
    /// Returns the total amount of this item found in the inventory
    /// </summary>
    public static int ItemCount(ItemData item)
    {
        foreach (InventoryItem inv in inventoryItems)
        {
            if (inv.itemData == item)
            {
                return inv.count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns true if this item is within the inventory at least once
    /// </summary>
    public static bool HasItem(ItemData item)
    {
        foreach (InventoryItem inv in inventoryItems)
        {
            if (inv.itemData == item)
            { 
                // Only the first matching entry decides the answer, and its count must be
                // positive.
                return inv.count > 0;
            }
        }

        return false;
    }

    private static void GainItemReceived(GameEventInfo gameEventInfo)
    {
        // The event must carry an Item object and a Count integer under these keys.
        AddItem((ItemData)gameEventInfo.GetObject("Item"), gameEventInfo.GetInt("Count"));
    }

    private static void RemoveItemReceived(GameEventInfo gameEventInfo)
    {
        RemoveItem((ItemData)gameEventInfo.GetObject("Item"), gameEventInfo.GetInt("Count"));
    }

    private static void QuitReceived()
    {
        // Reset item inventory
        inventoryItems.Clear();
    }
}
