/*
 * Switches the main menu back to its main mode and saves options, both on select and as soon as
 * the row gains hover.
 */
using UnityEngine;

public class OptionsElement_BackToMenu : OptionsElement
{
    [SerializeField] private MainMenu _mainMenu;

    public override void GainHover()
    {
        base.GainHover();

        ReturnToMain();
    }

    public override void ReceiveSelect()
    {
        base.ReceiveSelect();

        ReturnToMain();
    }

    private void ReturnToMain()
    {
        _mainMenu.SetMenuMode(MainMenu.MenuMode.MainMenu);

        GameOptions.Save();
    }
}
