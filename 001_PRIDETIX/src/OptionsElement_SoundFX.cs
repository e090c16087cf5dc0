/*
 * Slider for sound effect volume. Settings.soundFXVolume seeds the slider, and each change saves
 * it and sets both the SFX and Dialog categories through ExtraMath.Map from a 0–9 range to a 0–1
 * range.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class OptionsElement_SoundFX : OptionsElement_Slider
{
    protected override void InitializeValue()
    {
        base.InitializeValue();
        _currentValue = Settings.soundFXVolume;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.soundFXVolume = _currentValue;
        // Set Volume if slider is being modified
        Volume.SetVolume(Volume.VolumeCategory.SFX, ExtraMath.Map(_currentValue, 0, 9, 0, 1));
        Volume.SetVolume(Volume.VolumeCategory.Dialog, ExtraMath.Map(_currentValue, 0, 9, 0, 1));
    }
}
