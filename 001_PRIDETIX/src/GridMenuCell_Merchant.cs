/*
 * Shop cell: Populate shows an item's cost and icon, then looks the item up in the current
 * merchant's stock list to decide whether a count is shown. It marks the cell sold out when a
 * limited entry has a count of 0 or less. CanInteract checks only coins against cost, and Activate
 * buys one unit by passing the entry's list index to the current merchant. The tag sprite swaps
 * with highlight state.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using UnityEngine.UI;

public class GridMenuCell_Merchant : GridMenuCell
{
    [SerializeField]
    private TMPro.TextMeshProUGUI _costText;

    [SerializeField]
    private GameObject _tagObject;

    [SerializeField]
    private GameObject _soldOutText;

    [SerializeField]
    private GameObject _costObject;

    [SerializeField]
    private Image _tagImage;

    [SerializeField]
    private Sprite _highlightedTagSprite;

    [SerializeField]
    private Sprite _dehighlightedTagSprite;

    public override void Populate(GridMenu parentGridMenu, GridMenu.GridObject gridObject)
    {
        base.Populate(parentGridMenu, gridObject);

        ItemData itemData = (ItemData)gridObject.objectData;

        _costText.text = itemData.cost.ToString();
        _spriteImage.sprite = itemData.icon;
        // The tag is turned on here because Clear turns it off.
        _tagObject.SetActive(true);

        // Entries are matched by ItemData reference, so if an item appears twice, the first stock
        // entry with it is used.
        MerchantListItem merchantListItem = Merchant.allMerchants[Merchant.currentMerchant.merchantID].Find(x => x.itemData == itemData);

        if (merchantListItem != null)
        {
            // Infinite entries never show a count. GridMenu_Merchant gives them a count of 1, so
            // they also never read as empty.
            if (merchantListItem.infinite)
            {
                _countBox.SetActive(false);
                _countText.text = "";
            }
            else
            {
                _countBox.SetActive(true);
                _countText.text = gridObject.count.ToString();
            }
        }

        // Colour, sold-out text and cost are reset before the sold-out check, so a cell
        // repopulated after selling out returns to normal when stock exists.
        _spriteImage.color = Color.white;
        _soldOutText.SetActive(false);
        _costObject.SetActive(true);

        // Example: a limited entry with count 0 is drawn at half alpha, shows the sold-out text,
        // and hides its cost.
        if (!merchantListItem.infinite && gridObject.count <= 0)
        {
            _spriteImage.color = new Color(1f, 1f, 1f, 0.5f);
            _soldOutText.SetActive(true);
            _costObject.SetActive(false);
        }
    }

    public override void Clear()
    {
        base.Clear();
        _tagObject.SetActive(false);
    }

    public override bool CanInteract()
    {
        // Empty cells have no object and cannot be bought.
        if (_currentObject == null)
            return false;

        ItemData data = (ItemData)_currentObject.objectData;

        // Otherwise affordability is the only condition. Equal coins and cost count as enough.
        if (Coins.coins >= data.cost)
            return true;

        return false;
    }

    public override void Activate()
    {
        base.Activate();

        ItemData itemData = (ItemData)_currentObject.objectData;

        MerchantListItem merchantListItem = Merchant.allMerchants[Merchant.currentMerchant.merchantID].Find(x => x.itemData == itemData);

        // IndexOf gives the entry's position in the same list the merchant is indexed by, and the
        // quantity bought is 1.
        if (merchantListItem != null)
            Merchant.currentMerchant.Buy(Merchant.allMerchants[Merchant.currentMerchant.merchantID].IndexOf(merchantListItem), 1);
    }

    public override void SetHighlighted()
    {
        base.SetHighlighted();
        _tagImage.sprite = _highlightedTagSprite;
    }

    public override void SetNotHighlighted()
    {
        base.SetNotHighlighted();
        _tagImage.sprite = _dehighlightedTagSprite;
    }
}
