/// <summary>
/// Toggle row that begins or ends multiplayer on each flip; on Start it flips once more if its
/// state differs from Multiplayer.multiplayer, so the toggle matches it.
/// </summary>
public class OptionsElement_Multiplayer : OptionsElement_Toggle
{
    protected override void Toggle()
    {
        base.Toggle();

        if (_toggleIsActive)
        {
            Multiplayer.BeginMultiplayer();
        }
        else
        {
            Multiplayer.EndMultiplayer();
        }
    }

    protected override void Start()
    {
        base.Start();

        if (_toggleIsActive != Multiplayer.multiplayer)
        {
            Toggle();
        }
    }
}
