/*
 * Lets the player step through screen resolutions in an options scroller. The chosen one is
 * applied in fullscreen when the option is selected, backed out of or left. Start builds the list
 * once from the resolutions sharing the first refresh rate Screen reports, and _index picks an
 * entry in it; the scroller's maximum is the list length.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using TMPro;

public class OptionsElement_Resolution : OptionsElement_Scroller
{

    #region Values

    private List<Resolution> _resolutions = new List<Resolution>();

    #endregion

    protected override void Start()
    {
        // Compile all resolution settings
        _resolutions.Clear();
        // Keeps only the resolutions in the first refresh-rate group. First needs
        // Screen.resolutions to be non-empty.
        _resolutions = Screen.resolutions.GroupBy(x => x.refreshRate).First().ToList();

        base.Start();
    }

    protected override void InitializeValue()
    {
        base.InitializeValue();

        // Set Default Resolution
        _index = 0;
        // Starts on the entry matching the current width and height, falling back to index 0 when
        // none matches.
        for (int i = 0; i < _resolutions.Count; i++)
        {
            if (_resolutions[i].width == Screen.currentResolution.width)
            {
                if (_resolutions[i].height == Screen.currentResolution.height)
                {
                    _index = i;
                    break;
                }
            }
        }
        UpdateResolution();

    }

    protected override int GetMaxValue()
    {
        return _resolutions.Count;
    }

    public override void Load(SaveChunk.SavableValues savableValues)
    {
        base.Load(savableValues);
        // Clamp Resolution Index
        if (_index >= GetMaxValue())
        {
            // A saved index past the list, for example 12 when only 8 entries exist, is pulled
            // back to the last entry, 7.
            _index = GetMaxValue() - 1;
        }
    }

    public override void ReceiveSelect()
    {
        base.ReceiveSelect();
        UpdateResolution();
    }

    public override void ReceiveBack()
    {
        base.ReceiveBack();
        UpdateResolution();
    }

    public override void LoseHover()
    {
        base.LoseHover();
        UpdateResolution();
    }

    private void UpdateResolution()
    {
        // Set Resolution
        if (_resolutions.Count > 0 && _resolutions.Count > _index)
        {
            // SetResolution is called only when the entry differs from the current screen size, so
            // repeated calls with an unchanged choice do nothing.
            if (_resolutions[_index].width != Screen.currentResolution.width || _resolutions[_index].height != Screen.currentResolution.height)
            {
                Resolution res = _resolutions[_index];
                Screen.SetResolution(res.width, res.height, true);
            }
        }

    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        // Shown as width x height, for example 1920x1080.
        _text.text = string.Format("{0}x{1}", _resolutions[_index].width, _resolutions[_index].height);
    }
}
