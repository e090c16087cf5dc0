/// <summary>
/// On activation, adds 1000000 coins and calls Resume on the parent game menu.
/// </summary>
public class OptionsElement_CashNow : OptionsElement_Activate
{
    protected override void Activate()
    {
        base.Activate();

        Coins.AddCoins(1000000);
        _parentOptionsMenu.parentGameMenu.Resume();
    }
}
