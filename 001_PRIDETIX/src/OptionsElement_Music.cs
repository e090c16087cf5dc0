/*
 * Slider row for Settings.musicVolume; each change is stored there and also pushed to the Music
 * volume category through ExtraMath.Map with bounds 0, 9, 0 and 1.
 */
using PRIDETIX.Common.Utility;

public class OptionsElement_Music : OptionsElement_Slider
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _currentValue = Settings.musicVolume;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.musicVolume = _currentValue;
        Volume.SetVolume(Volume.VolumeCategory.Music, ExtraMath.Map(_currentValue, 0, 9, 0, 1));
    }
}
