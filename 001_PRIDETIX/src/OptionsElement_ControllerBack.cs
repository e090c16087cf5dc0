/*
 * A back press returns to subpage 0, through MainMenu_Options when assigned and otherwise through
 * the parent options menu.
 */
using UnityEngine;

public class OptionsElement_ControllerBack : OptionsElement_Activate
{
    [SerializeField] private MainMenu_Options _mainMenuOptions;

    public override void ReceiveBack()
    {
        base.ReceiveBack();

        if (_mainMenuOptions != null)
        {
            _mainMenuOptions.SetSubpageIndex(0);
        }
        else
        {
            _parentOptionsMenu.SetSubpage(0);
        }
    }
}
