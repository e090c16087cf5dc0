/*
 * Slider that edits one player stat chosen by _statType, starting from the stat's raw value and
 * writing each change back through Stats.SetStatValue.
 */
using UnityEngine;

public class OptionsElement_StatLevel : OptionsElement_Slider
{
    #region Values

    [SerializeField]
    private Stats.StatType _statType;

    #endregion

    protected override void InitializeValue()
    {
        base.InitializeValue();
        // Only Health, Luck and Power are read here; any other type keeps whatever value the base
        // initialization left.
        switch (_statType)
        {
            case Stats.StatType.Health:
                _currentValue = Stats.healthRaw;
                break;
            case Stats.StatType.Luck:
                _currentValue = Stats.luckRaw;
                break;
            case Stats.StatType.Power:
                _currentValue = Stats.powerRaw;
                break;
        }
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Stats.SetStatValue(_statType, _currentValue);
    }
}
