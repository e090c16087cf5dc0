/*
 * Inventory cell: shows an ItemData icon and allows use only for usable items, and for consumables
 * only when Consumables.CanUseConsumable agrees. On activation it raises the use-item game event
 * with the item under the id "Item", then calls Inventory.RemoveItem when the item is consumable.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class GridMenuCell_Inventory : GridMenuCell
{
    [SerializeField]
    private GameEventData _useItemEvent;

    public override void Populate(GridMenu parentGridMenu, GridMenu.GridObject gridObject)
    {
        base.Populate(parentGridMenu, gridObject);

        // objectData is cast to ItemData, so this cell expects only item grid objects.
        ItemData data = (ItemData)_currentObject.objectData;
        _spriteImage.sprite = data.icon;
    }

    public override bool CanInteract()
    {
        if (_currentObject == null)
            return false;

        ItemData data = (ItemData)_currentObject.objectData;

        if (!data.usable)
            return false;

        if (Consumables.IsConsumable(data) && !Consumables.CanUseConsumable(data))
            return false;

        return true;
    }

    public override void Activate()
    {
        base.Activate();

        // Activate is public and can be called without TryActivate, so an empty cell is checked
        // here as well.
        if (_currentObject == null)
            return;

        ItemData data = (ItemData)_currentObject.objectData;

        GameEventTrigger newGameEventTrigger = new GameEventTrigger();
        newGameEventTrigger.gameEventData = _useItemEvent;
        newGameEventTrigger.objects = new List<GameEventTrigger.ObjectIDPair>
        {
            new GameEventTrigger.ObjectIDPair
            {
                id = "Item",
                value = data
            }
        };

        newGameEventTrigger.Trigger();

        if (data.consumable)
            Inventory.RemoveItem((ItemData)_currentObject.objectData);
    }
}
