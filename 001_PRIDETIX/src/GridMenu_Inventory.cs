/*
 * Shows the player's inventory in the grid menu. It gathers inventory items sorted by priority and
 * accepts input only while its own menu page is current. Each frame it fills the name,
 * description, icon and use controls from the selected entry, or blanks them when an empty cell is
 * selected.
 */
using UnityEngine;
using TMPro;


public class GridMenu_Inventory : GridMenu
{
    #region Values

    [SerializeField]
    private GameMenuPage _gameMenuPage;

    #endregion

    #region RiS

    protected override bool CanInteract()
    {
        // Blocks navigation and confirm while another page of the parent menu is showing.
        if (_gameMenuPage.parentGameMenu.currentPage != _gameMenuPage)
        {
            return false;
        }
        else
        {
            return base.CanInteract();
        }
    }

    protected override void Update()
    {
        base.Update();

        // Update Item Text
        if(_selectedCellIndex < _currentObjects.Count)
        {
            var obj = (ItemData)_currentObjects[_selectedCellIndex].objectData;
            // Texto fields take priority; the plain strings are the fallback when no Texto is
            // assigned.
            if (obj.itemNameTexto == null)
            {
                _itemName.text = obj.itemName;
            }
            else
            {
                _itemName.text = obj.itemNameTexto;
            }

            if (obj.itemDescriptionTexto == null)
            {
                _itemDescription.text = obj.description;
            }
            else
            {
                _itemDescription.text = obj.itemDescriptionTexto;
            }

            _itemIcon.sprite = obj.icon;
            _itemIcon.enabled = true;

            // Use controls show for usable items, except consumables that Consumables reports
            // cannot be used right now.
            if (obj.usable)
            {
                if (Consumables.IsConsumable(obj))
                {
                    if (Consumables.CanUseConsumable(obj))
                    {
                        _interactionControls.SetActive(true);
                    }
                    else
                    {
                        _interactionControls.SetActive(false);
                    }
                }
                else
                {
                    _interactionControls.SetActive(true);
                }
            }
            else
            {
                _interactionControls.SetActive(false);
            }
        }
        else
        {
            _itemName.text = "";
            _itemDescription.text = "";
            _itemIcon.sprite = null;
            _itemIcon.enabled = false;
            _interactionControls.SetActive(false);
        }
    }

    public override void GatherObjectData()
    {
        base.GatherObjectData();

        // Sort Items
        Inventory.inventoryItems.Sort((x, y) => x.itemData.inventoryPriority.CompareTo(y.itemData.inventoryPriority));

        foreach (var inventoryItem in Inventory.inventoryItems)
        {
            _currentObjects.Add(new GridObject() { objectData = inventoryItem.itemData, count = inventoryItem.count });
        }
    }
    #endregion
}
