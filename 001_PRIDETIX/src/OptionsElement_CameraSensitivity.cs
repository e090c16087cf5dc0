/// <summary>
/// Slider row that starts from Settings.cameraSensitivity and stores each changed value back into
/// it.
/// </summary>
public class OptionsElement_CameraSensitivity : OptionsElement_Slider
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _currentValue = Settings.cameraSensitivity;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.cameraSensitivity = _currentValue;
    }
}
