/*
 * Base for rows that cycle through a fixed set of choices by index, wrapping at both ends. Left
 * from 0 goes to GetMaxValue() − 1, and right from the last goes to 0, e.g. with 3 choices, 2
 * becomes 0. Start and every change run UpdateUI, then ValueUpdated. The index is saved as an int
 * under _savableValuesId.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsElement_Scroller : OptionsElement
{
    [SerializeField] protected TextMeshProUGUI _text;

    protected int _index;

    public override void ReceiveLeft()
    {
        base.ReceiveLeft();

        _index--;

        if (_index < 0)
        {
            _index = GetMaxValue() - 1;
        }

        UpdateUI();
        ValueUpdated();
    }

    public override void ReceiveRight()
    {
        base.ReceiveRight();

        _index++;

        if (_index >= GetMaxValue())
        {
            _index = 0;
        }

        UpdateUI();
        ValueUpdated();
    }

    protected override void Start()
    {
        base.Start();

        InitializeValue();
        UpdateUI();
        ValueUpdated();
    }

    protected virtual void InitializeValue()
    {
        // override me
    }

    protected virtual void ValueUpdated()
    {
        // override me
    }

    /// <summary>
    /// With this base count of 0, left gives -1 and right gives 0, so subclasses supply the real
    /// count.
    /// </summary>
    protected virtual int GetMaxValue()
    {
        // override me
        return 0;
    }

    public override void Save(SaveChunk.SavableValues savableValues)
    {
        base.Save(savableValues);

        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            savableValues.SetInt(_savableValuesId, _index);
        }
    }

    public override void Load(SaveChunk.SavableValues savableValues)
    {
        // A missing key leaves the index and UI as they are. A stored index is used unchecked, so
        // it must lie between 0 and GetMaxValue() − 1.
        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            if (savableValues.HasInt(_savableValuesId))
            {
                _index = savableValues.GetInt(_savableValuesId);
                base.Load(savableValues);
                ValueUpdated();
            }
        }
    }
}
