/*
 * A component that subscribes to the global use-item event in Start. It passes the item to UseItem
 * only when the item is in this component's supported list. Subclasses override UseItem to act on
 * the item, while the base version only logs.
 */
using System.Collections.Generic;
using System.Linq;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class ItemUser : MonoBehaviour
{
    [SerializeField] private List<ItemData> _supportedItems = default;

    private void Start()
    {
        ScriptableObjectSingleton<GlobalReferences>.instance.useItemEvent.AddListener(UseItemReceived);
    }

    private void UseItemReceived(GameEventInfo gameEventInfo)
    {
        ItemData itemData = (ItemData)gameEventInfo.GetObject("Item");
        if (_supportedItems.Contains(itemData))
        {
            UseItem(itemData);
        }
    }

    protected virtual void UseItem(ItemData itemData)
    {
        Debug.Log("Base");
    }
}
