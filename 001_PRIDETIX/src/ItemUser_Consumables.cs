/*
 * Uses a supported item through Consumables, but only when Consumables reports that it can be
 * used.
 */
using UnityEngine;

public class ItemUser_Consumables : ItemUser
{
    protected override void UseItem(ItemData itemData)
    {
        if (Consumables.CanUseConsumable(itemData))
        {
            Consumables.UseConsumable(itemData);
        }
    }
}
