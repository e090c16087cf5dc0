/*
 * On activation, jumps to subpage 1, through MainMenu_Options when one is assigned and otherwise
 * through the parent options menu.
 */
using UnityEngine;

public class OptionsElement_Controller : OptionsElement_Activate
{
    [SerializeField] private MainMenu_Options _mainMenuOptions;

    protected override void Activate()
    {
        base.Activate();

        if (_mainMenuOptions != null)
        {
            _mainMenuOptions.SetSubpageIndex(1);
        }
        else
        {
            _parentOptionsMenu.SetSubpage(1);
        }
    }
}
