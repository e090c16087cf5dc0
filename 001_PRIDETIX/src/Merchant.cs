using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// A shop keeper. Its stock is copied into allMerchants under its id the first time it wakes, so
/// counts bought down stay lowered while the game runs. The open-merchant event with its id (an
/// NPC's interaction or conversation trigger) shows the merchant menu for it; the close-merchant
/// event with its id takes the menu away again.
/// </summary>
public class Merchant : MonoBehaviour
{
    [SerializeField] private string _merchantID = default;
    [SerializeField] private List<MerchantListItem> _stock = default;
    [SerializeField] private GameObject _merchantMenuPrefab = default;

    public static Dictionary<string, List<MerchantListItem>> allMerchants { get; private set; } = new Dictionary<string, List<MerchantListItem>>();

    public static Merchant currentMerchant { get; private set; }

    public string merchantID { get { return _merchantID; } }

    private GameObject _menu;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void AddListener()
    {
        // Stock counts are not saved: a new session starts every merchant fully stocked.
        Quitting.quitToMenuEvent.AddListener(allMerchants.Clear);
    }

    private void Awake()
    {
        if (!allMerchants.ContainsKey(_merchantID))
        {
            allMerchants[_merchantID] = _stock.ConvertAll(x => x.Copy());
        }
        ScriptableObjectSingleton<GlobalReferences>.instance.openMerchantEvent.AddListener(OpenMerchantReceived);
        ScriptableObjectSingleton<GlobalReferences>.instance.closeMerchantEvent.AddListener(CloseMerchantReceived);
    }

    private void OnDestroy()
    {
        ScriptableObjectSingleton<GlobalReferences>.instance.openMerchantEvent.RemoveListener(OpenMerchantReceived);
        ScriptableObjectSingleton<GlobalReferences>.instance.closeMerchantEvent.RemoveListener(CloseMerchantReceived);
        if (currentMerchant == this)
        {
            currentMerchant = null;
        }
    }

    public void Open()
    {
        currentMerchant = this;
        if (_menu == null && _merchantMenuPrefab != null)
        {
            _menu = Instantiate(_merchantMenuPrefab);
        }
    }

    private void OpenMerchantReceived(GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetString("MerchantID") == _merchantID)
        {
            Open();
        }
    }

    private void CloseMerchantReceived(GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetString("MerchantID") != _merchantID)
        {
            return;
        }

        if (_menu != null)
        {
            Destroy(_menu);
        }
        if (currentMerchant == this)
        {
            currentMerchant = null;
        }
    }

    /// <summary>
    /// Buys count of the stock entry at index: refused when finite stock is short or the coins do
    /// not cover the cost; otherwise the coins are spent, finite stock lowered and the items put in
    /// the inventory.
    /// </summary>
    public bool Buy(int index, int count)
    {
        MerchantListItem item = allMerchants[_merchantID][index];
        if (!item.infinite && item.count < count)
        {
            return false;
        }

        if (!Coins.SpendCoins(item.itemData.cost * count))
        {
            return false;
        }

        if (!item.infinite)
        {
            item.count -= count;
        }
        Inventory.AddItem(item.itemData, count);
        return true;
    }
}
