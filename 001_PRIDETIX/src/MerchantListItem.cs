/*
 * Serializable merchant stock entry. Copy returns a new entry with the same itemData, infinite
 * flag and count.
 */
using System;
using UnityEngine;

[Serializable]
public class MerchantListItem
{
    [SerializeField] public ItemData itemData;
    [SerializeField] public bool infinite;
    [SerializeField] public int count;

    public MerchantListItem Copy()
    {
        return new MerchantListItem() { itemData = this.itemData, infinite = this.infinite, count = this.count };
    }
}
