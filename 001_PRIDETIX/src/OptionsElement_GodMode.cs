/// <summary>
/// Toggle row bound to Cheats.onePunchManMode: it reads the flag on start and writes each change
/// back.
/// </summary>
public class OptionsElement_GodMode : OptionsElement_Toggle
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _toggleIsActive = Cheats.onePunchManMode;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Cheats.onePunchManMode = _toggleIsActive;
    }
}
