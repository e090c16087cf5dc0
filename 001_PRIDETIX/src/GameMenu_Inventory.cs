/*
 * Inventory page of the game menu: it hands the first player to the grid, plays page sounds on
 * browse and confirm, and refreshes the coin count.
 */
using UnityEngine;
using TMPro;

public class GameMenu_Inventory : GameMenuPage
{
    [SerializeField]
    private TextMeshProUGUI _coinsText;

    [SerializeField]
    private GridMenu_Inventory _gridMenu;

    public override void Initialize(GameMenu parentGameMenu, int alignmentIndex)
    {
        base.Initialize(parentGameMenu, alignmentIndex);

        if (Actor_Player.players.Count > 0)
        {
            _gridMenu.Initialize(Actor_Player.players[0]);
            _gridMenu.browseEvent?.AddListener(Browse);
            _gridMenu.confirmedEvent?.AddListener(Confirm);
        }
    }

    public override void UpdatePage()
    {
        base.UpdatePage();

        // Runs only while this is the current page, because GameMenu calls UpdatePage only on that
        // page.
        _coinsText.text = Coins.coins.ToString();
    }
}
