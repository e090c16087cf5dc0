/*
 * Shop menu screen: GatherObjectData fills the grid from the current merchant's stock list. Each
 * Update refreshes the detail panel for the selected cell, picks between sold-out, buy controls or
 * not-enough-money, and shows the coin total. Start binds the menu to the first player and hides
 * every player HUD, and OnDestroy shows the HUDs again. A back or pause press runs the close
 * events once, with the merchant ID filled in, and holds off player input for a few frames.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class GridMenu_Merchant : GridMenu
{
    [SerializeField]
    private GameObject _notEnoughMoney;

    [SerializeField]
    private GameObject _soldOutText;

    [SerializeField]
    private TMPro.TextMeshProUGUI _moneyText;

    [SerializeField]
    private List<GameEventTrigger> _closeEvents;

    private Actor_Input _input;

    /// <summary>
    /// Keeps the close sequence from running again if back or pause is pressed before the menu goes
    /// away.
    /// </summary>
    private bool _closed;

    public override void Initialize(Actor actor)
    {
        base.Initialize(actor);
        _input = actor.GetBehaviour<Actor_Input>();
    }

    public override void GatherObjectData()
    {
        base.GatherObjectData();

        foreach (MerchantListItem item in Merchant.allMerchants[Merchant.currentMerchant.merchantID])
        {
            // Infinite entries get a count of 1, so the sold-out checks never treat them as empty.
            // Limited entries keep their real count.
            _currentObjects.Add(new GridObject
            {
                objectData = item.itemData,
                count = item.infinite ? 1 : item.count
            });
        }
    }

    private void Start()
    {
        if (Actor_Player.players.Count > 0)
            Initialize(Actor_Player.players[0]);

        foreach (KeyValuePair<Actor, HUD> hud in HUD.playerHUDs)
            hud.Value.SetActive(false);
    }

    private void OnDestroy()
    {
        foreach (KeyValuePair<Actor, HUD> hud in HUD.playerHUDs)
            hud.Value.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();

        // Renewed every frame, so character input stays off for as long as this menu updates.
        if (_input != null)
            _input.DisableCharacterInputForFrames(5);

        // An index at or past the object count means an empty cell is selected, and the else
        // branch blanks the panel.
        if (_selectedCellIndex < _currentObjects.Count)
        {
            ItemData data = (ItemData)_currentObjects[_selectedCellIndex].objectData;

            // The Texto fields take precedence, and the plain name and description are used only
            // when they are null.
            if (data.itemNameTexto == null)
                _itemName.text = data.itemName;
            else _itemName.text = data.itemNameTexto;

            if (data.itemDescriptionTexto == null)
                _itemDescription.text = data.description;
            else _itemDescription.text = data.itemDescriptionTexto;

            _itemIcon.sprite = data.icon;
            _itemIcon.enabled = true;

            // Sold out is checked before affordability, so an entry with no stock shows sold out
            // even when the player has enough coins.
            if (_currentObjects[_selectedCellIndex].count <= 0)
            {
                _soldOutText.SetActive(true);
                _interactionControls.SetActive(false);
                _notEnoughMoney.SetActive(false);
            }
            else if (Coins.coins >= data.cost)
            {
                _soldOutText.SetActive(false);
                _interactionControls.SetActive(true);
                _notEnoughMoney.SetActive(false);
            }
            else
            {
                _soldOutText.SetActive(false);
                _interactionControls.SetActive(false);
                _notEnoughMoney.SetActive(true);
            }
        }
        else
        {
            _itemName.text = "";
            _itemDescription.text = "";
            _itemIcon.sprite = null;
            _itemIcon.enabled = false;
            _soldOutText.SetActive(false);
            _interactionControls.SetActive(false);
            _notEnoughMoney.SetActive(false);
        }

        _moneyText.text = Coins.coins.ToString();

        if (_inputSystem != null)
        {
            if (_inputSystem.back.onDown || _inputSystem.pause.onDown)
            {
                if (!_closed)
                {
                    Memory.BeginUnloadUnusedAssets();
                    _closed = true;

                    foreach (GameEventTrigger trigger in _closeEvents)
                    {
                        // Only the trigger for the global close-merchant event has the current
                        // merchant's ID written into its "MerchantID" string.
                        if (trigger.gameEventData == ScriptableObjectSingleton<GlobalReferences>.instance.closeMerchantEvent)
                        {
                            trigger.strings.Find(x => x.id == "MerchantID").value = Merchant.currentMerchant.merchantID;
                        }
                    }

                    GameEventManager.Execute(_closeEvents);

                    if (_input != null)
                    {
                        // Blocking both menu and character input for five frames keeps the closing
                        // press from acting again in the game.
                        _input.DisableMenuInputForFrames(5);
                        _input.DisableCharacterInputForFrames(5);
                    }
                }
            }
        }
    }
}
