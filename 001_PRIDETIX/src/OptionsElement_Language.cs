/*
 * Scroller row over the languages in _textos. The index is read from and cast to TextoLanguage, so
 * the list order must match that enum. Start records the label's font and material, which
 * ValueUpdated hands to TextoAutoAssigner after setting the language. Start also redraws the label
 * whenever the language changes.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PRIDETIX.Texto;

public class OptionsElement_Language : OptionsElement_Scroller
{
    [SerializeField] protected List<TextoWrapper> _textos;

    private TMP_FontAsset _baseFont;
    private Material _baseMaterial;

    protected override void Start()
    {
        base.Start();

        _baseFont = _text.font;
        _baseMaterial = _text.fontSharedMaterial;

        Texto.languageUpdatedEvent.AddListener(UpdateUI);
    }

    protected override void InitializeValue()
    {
        base.InitializeValue();
        _index = (int)Texto.currentLanguage;
    }

    protected override void ValueUpdated()
    {
        base.ValueUpdated();

        Texto.SetLanguage((TextoLanguage)_index);
        TextoAutoAssigner.AssignFont(_text, _baseFont, _baseMaterial);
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
