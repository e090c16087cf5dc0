/*
 * Base for on/off rows: select, left and right all flip the state, and each flip redraws the
 * labels and runs ValueUpdated. Start reads the subclass value through InitializeValue, draws it
 * and applies it once. The on label takes the selected colour while active and the off label while
 * inactive. Save and Load keep the state as a bool under _savableValuesId.
 */
using TMPro;
using UnityEngine;

public class OptionsElement_Toggle : OptionsElement
{
    [SerializeField] private TextMeshProUGUI _onText;
    [SerializeField] private TextMeshProUGUI _offText;
    [SerializeField] private Color _deselectedTextColor;
    [SerializeField] private Color _selectedTextColor;

    protected bool _toggleIsActive;

    protected override void Start()
    {
        base.Start();

        InitializeValue();
        UpdateUI();
        ValueUpdated();
    }

    public override void ReceiveSelect()
    {
        base.ReceiveSelect();
        Toggle();
    }

    public override void ReceiveLeft()
    {
        base.ReceiveLeft();
        Toggle();
    }

    public override void ReceiveRight()
    {
        base.ReceiveRight();
        Toggle();
    }

    /// <summary>
    /// Virtual so subclasses can act on each flip; OptionsElement_Multiplayer calls this base first
    /// and then reads the flipped value.
    /// </summary>
    protected virtual void Toggle()
    {
        _toggleIsActive = !_toggleIsActive;

        UpdateUI();
        ValueUpdated();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        _onText.color = _toggleIsActive ? _selectedTextColor : _deselectedTextColor;
        _offText.color = _toggleIsActive ? _deselectedTextColor : _selectedTextColor;
    }

    protected virtual void InitializeValue()
    {
        // override me
    }

    protected virtual void ValueUpdated()
    {
        // override me
    }

    public override void Save(SaveChunk.SavableValues savableValues)
    {
        base.Save(savableValues);

        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            savableValues.SetBool(_savableValuesId, _toggleIsActive);
        }
    }

    public override void Load(SaveChunk.SavableValues savableValues)
    {
        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            // Unlike the slider and scroller, ValueUpdated runs before base.Load redraws the
            // labels. A missing key leaves the state untouched.
            if (savableValues.HasBool(_savableValuesId))
            {
                _toggleIsActive = savableValues.GetBool(_savableValuesId);
                ValueUpdated();
                base.Load(savableValues);
            }
        }
    }
}
