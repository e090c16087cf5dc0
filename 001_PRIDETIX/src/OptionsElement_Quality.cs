/*
 * Scroller row for graphics quality. Settings.quality supplies the starting index and stores each
 * change. Indices 0, 1 and 2 select High, Medium and Low, and other indices only update the
 * setting. _textos supplies the labels and the wrap count. InitializeValue also subscribes to
 * language changes so the label is redrawn in the new language.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PRIDETIX.Texto;

public class OptionsElement_Quality : OptionsElement_Scroller
{
	[SerializeField] protected List<TextoWrapper> _textos;

	protected override void InitializeValue()
    {
        base.InitializeValue();
		
		Texto.languageUpdatedEvent.AddListener(() => {
			UpdateUI();
		});

        _index = Settings.quality;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();
        Settings.quality = _index;

        if (_index == 0)
        {
            Quality.SetQualityLevel(Quality.QualityLevel.High);
        }
        else if (_index == 1)
        {
            Quality.SetQualityLevel(Quality.QualityLevel.Medium);
        }
        else if (_index == 2)
        {
            Quality.SetQualityLevel(Quality.QualityLevel.Low);
        }
    }

    public override void UpdateUI()
    {
        base.UpdateUI();

        _text.text = _textos[_index].texto;
    }

    protected override int GetMaxValue()
    {
        return _textos.Count;
    }

    [System.Serializable]
    public class TextoWrapper
    {
        public TextoData texto;
    }
}
