/*
 * Base for rows holding a level from 0 to _maxValue inclusive. Left and right step it by one and
 * clamp at the ends instead of wrapping, e.g. right at _maxValue stays there. Start reads the
 * subclass value through InitializeValue. Start and every step then run UpdateUI and ValueUpdated,
 * so the subclass setting follows the level. Save and Load keep the level as an int under
 * _savableValuesId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsElement_Slider : OptionsElement
{
    [SerializeField] protected int _maxValue;

    /// <summary>
    /// Needs _maxValue + 1 images, one per level including 0.
    /// </summary>
    [SerializeField]
    protected List<Image> _sliderImages;

    [SerializeField] protected Sprite _activeSprite;
    [SerializeField] protected Sprite _deactiveSprite;

    protected int _currentValue;

    public override void ReceiveLeft()
    {
        base.ReceiveLeft();

        _currentValue--;

        if (_currentValue < 0)
        {
            _currentValue = 0;
        }

        UpdateUI();
        ValueUpdated();
    }

    public override void ReceiveRight()
    {
        base.ReceiveRight();

        _currentValue++;

        if (_currentValue > _maxValue)
        {
            _currentValue = _maxValue;
        }

        UpdateUI();
        ValueUpdated();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();

        // Images 0 through _currentValue use the active sprite and the rest use the inactive one,
        // e.g. with max 9 and value 3, four of ten are lit. Level 0 therefore still lights one
        // image.
        for (int i = 0; i <= _maxValue; i++)
        {
            if (i <= _currentValue)
            {
                _sliderImages[i].sprite = _activeSprite;
            }
            else
            {
                _sliderImages[i].sprite = _deactiveSprite;
            }
        }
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

    public override void Save(SaveChunk.SavableValues savableValues)
    {
        base.Save(savableValues);

        if (!string.IsNullOrEmpty(_savableValuesId))
        {
            savableValues.SetInt(_savableValuesId, _currentValue);
        }
    }

    public override void Load(SaveChunk.SavableValues savableValues)
    {
        if (!string.IsNullOrEmpty(_savableValuesId))
        {
                // A missing key leaves the value untouched. A stored value is kept, drawn by
                // base.Load's UpdateUI and applied through ValueUpdated. A value above _maxValue
                // is kept as it is and lights every image.
                if (savableValues.HasInt(_savableValuesId))
            {
                _currentValue = savableValues.GetInt(_savableValuesId);
                base.Load(savableValues);
                ValueUpdated();
            }
        }
    }
}
