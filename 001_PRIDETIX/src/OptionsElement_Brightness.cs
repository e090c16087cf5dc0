/// <summary>
/// Slider row that starts from Settings.brightness and writes every changed value back to it.
/// </summary>
public class OptionsElement_Brightness : OptionsElement_Slider
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _currentValue = Settings.brightness;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.brightness = _currentValue;
    }
}
