/*
 * Runs the options screen, which is organised as a column of tabbed subpages, each holding a list
 * of option elements. It only acts while the parent MainMenu is in Options mode. Input either
 * moves between tabs or, once a tab is entered, is sent to the focused element through its Receive
 * and Hover calls. Element values come from the GameOptions loaded and saved events, and leaving a
 * subpage with back saves the options. Each frame ends by updating sprites, pages and hover
 * markers from the current indices.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;

public class MainMenu_Options : MonoBehaviour
{
    [SerializeField] MainMenu _parentMainMenu;

    [SerializeField] Sprite _selectedSubPageSprite;
    [SerializeField] Sprite _deselectedSubPageSprite;
    /// <summary>
    /// On consoles, Start removes entries from this list, so index 2 and the last subpage must be
    /// laid out with that in mind.
    /// </summary>
    [SerializeField] List<Subpage> _subpages;
    [SerializeField] GameObject _qualitySetting;
    [SerializeField] GameObject _resolutionSetting;
    [SerializeField] GameObject _backButton;
    [SerializeField] GameObject[] _controlIconsToDisable;

    [SerializeField] StudioEventEmitter _browseFmodEvent;
    [SerializeField] StudioEventEmitter _confirmFmodEvent;
    [SerializeField] StudioEventEmitter _backFmodEvent;
    [SerializeField] StudioEventEmitter _tabFmodEvent;

    [System.Serializable]
    public class Subpage
    {
        public GameObject parentObject;
        public Image subPageImage;
        public bool hidden;
        public bool disableControlIcons;
        public List<OptionsElement> optionsElements;
    }

    #region State
    /// <summary>
    /// True while input goes to an element inside the current subpage. False while up and down move
    /// between tabs.
    /// </summary>
    bool _subpageSelected;
    int _subPageIndex;
    int _optionIndex;

    bool _previousCanUpdate;
    #endregion

    void Start()
    {
        _subPageIndex = 0;
        _subpageSelected = false;

        // Listeners are added before Load is called, so ChunkLoaded is already subscribed for any
        // loaded event that call raises.
        GameOptions.optionsLoadedEvent.AddListener(ChunkLoaded);
        GameOptions.optionsSavedEvent.AddListener(ChunkSaved);
        GameOptions.Load();

        // Little leftover hitching. Editing the display settings on consoles
        // takes some time. So I'm just hiding the whole section
        if (Application.platform == RuntimePlatform.Switch || Application.platform == RuntimePlatform.XboxOne || Application.platform == RuntimePlatform.PS4)
        {
            // Index 2 is removed before index 1 so the first removal does not shift the second.
            // Removing 1 first would move the original element 2 to index 1.
            _subpages[2].optionsElements.RemoveAt(2);
            _resolutionSetting.SetActive(false);
            _subpages[2].optionsElements.RemoveAt(1);
            _qualitySetting.SetActive(false);

            // Drops the last subpage, so it is no longer shown or cycled through.
            _subpages.RemoveAt(_subpages.Count - 1);
            _backButton.SetActive(false);
        }
    }

	private void OnDestroy()
	{
        GameOptions.optionsLoadedEvent.RemoveListener(ChunkLoaded);
        GameOptions.optionsSavedEvent.RemoveListener(ChunkSaved);
    }

	void ChunkLoaded(SaveChunk.SavableValues values)
    {
        // If logic null/false, write defaults
        if (values == null)
        {
            // A new SavableValues is passed through ChunkSaved, so every element's Save writes
            // into it.
            ChunkSaved(new SaveChunk.SavableValues());
        }
        else
        {
            for (int i = 0; i < _subpages.Count; i++)
            {
                foreach (var element in _subpages[i].optionsElements)
                {
                    element.Load(values);
                }
            }
        }
    }

    void ChunkSaved(SaveChunk.SavableValues values)
    {
        if (values != null)
        {
            for (int i = 0; i < _subpages.Count; i++)
            {
                foreach (var element in _subpages[i].optionsElements)
                {
                    element.Save(values);
                }
            }
        }
    }

    /// <summary>
    /// Options input is handled only with a parent menu that is in Options mode.
    /// </summary>
    bool CanUpdate()
    {
        if (_parentMainMenu == null)
        {
            return false;
        }

        if (_parentMainMenu.menuMode != MainMenu.MenuMode.Options)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Enters the given subpage with focus on its first element. It does not call GainHover, so
    /// only the per-frame hover pass shows the highlight.
    /// </summary>
    public void SetSubpageIndex(int index)
    {
        _optionIndex = 0;
        _subPageIndex = index;
        _subpageSelected = true;
    }

    void Update()
    {
        bool canUpdate = CanUpdate();

        // Requires Options mode on the previous frame too. This skips the first frame after
        // switching, so the confirm press that opened Options is not read again here.
        if (canUpdate && _previousCanUpdate)
        {
            // An else-if chain, so only one action runs per frame, with back taking priority.
            if (_subpageSelected)
            {
                if (_parentMainMenu.inputSystem.back.onDown)
                {
                    _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveBack();
                    _backFmodEvent?.Play();

                    _optionIndex = 0;
                    _subpageSelected = false;

                    // Backing out of a subpage is the point where option changes are saved.
                    GameOptions.Save();
                }
                else if (_parentMainMenu.inputSystem.confirm.onDown)
                {
                    _confirmFmodEvent?.Play();
                    _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveSelect();
                }
                else if (_parentMainMenu.inputSystem.moveLeft.onDown)
                {
                    _browseFmodEvent?.Play();
                    _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveLeft();
                }
                else if (_parentMainMenu.inputSystem.moveRight.onDown)
                {
                    _browseFmodEvent?.Play();
                    _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveRight();
                }
                else if (_parentMainMenu.inputSystem.moveDown.onDown)
                {
                    var previousIndex = _optionIndex;

                    _optionIndex++;

                    if (_optionIndex >= _subpages[_subPageIndex].optionsElements.Count)
                    {
                        _optionIndex = 0;
                    }

                    _browseFmodEvent?.Play();

                    _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();

                    // With a single element the index wraps back to itself, so LoseHover is
                    // skipped to avoid un-hovering the element that just gained hover.
                    if (_optionIndex != previousIndex)
                    {
                        _subpages[_subPageIndex].optionsElements[previousIndex].LoseHover();
                    }
                }
                else if (_parentMainMenu.inputSystem.moveUp.onDown)
                {
                    var previousIndex = _optionIndex;

                    _optionIndex--;

                    if (_optionIndex < 0)
                    {
                        _optionIndex = _subpages[_subPageIndex].optionsElements.Count - 1;
                    }

                    _browseFmodEvent?.Play();

                    _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();

                    if (_optionIndex != previousIndex)
                    {
                        _subpages[_subPageIndex].optionsElements[previousIndex].LoseHover();
                    }
                }
            }
            else
            {
                // Confirm is checked separately from the chain below, so confirm and back pressed
                // in the same frame both run.
                if (_parentMainMenu.inputSystem.confirm.onDown)
                {
                    _optionIndex = 0;
                    _subpageSelected = true;
                    _confirmFmodEvent?.Play();

                    _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();
                }

                if (_parentMainMenu.inputSystem.back.onDown)
                {
                    _optionIndex = 0;
                    _subPageIndex = 0;
                    _backFmodEvent?.Play();

                    _parentMainMenu.SetMenuMode(MainMenu.MenuMode.MainMenu);
                }
                else if (_parentMainMenu.inputSystem.moveRight.onDown)
                {
                    _tabFmodEvent?.Play();

                    _optionIndex = 0;
                    _subpageSelected = true;
                }
                else if (_parentMainMenu.inputSystem.moveDown.onDown)
                {
                    _subPageIndex++;

                    if (_subPageIndex >= _subpages.Count)
                    {
                        _subPageIndex = 0;
                    }

                    // Skips hidden subpages, wrapping at either end. For example, with 3 subpages,
                    // down from index 2 wraps to 0, and if 0 is hidden it moves on to 1.
                    while (_subpages[_subPageIndex].hidden)
                    {
                        _subPageIndex++;

                        if (_subPageIndex >= _subpages.Count)
                        {
                            _subPageIndex = 0;
                        }
                    }

                    _browseFmodEvent?.Play();
                }
                else if (_parentMainMenu.inputSystem.moveUp.onDown)
                {
                    _subPageIndex--;

                    if (_subPageIndex < 0)
                    {
                        _subPageIndex = _subpages.Count - 1;
                    }

                    while (_subpages[_subPageIndex].hidden)
                    {
                        _subPageIndex--;

                        if (_subPageIndex < 0)
                        {
                            _subPageIndex = _subpages.Count - 1;
                        }
                    }

                    _browseFmodEvent?.Play();
                }
            }

            // Only the current subpage's page object is active. Its hover markers show only on the
            // focused element, and only while the subpage is entered.
            for (int i = 0; i < _subpages.Count; i++)
            {
                if (i == _subPageIndex)
                {
                    _subpages[i].subPageImage.sprite = _selectedSubPageSprite;
                    _subpages[i].parentObject.SetActive(true);

                    for (int j = 0; j < _subpages[i].optionsElements.Count; j++)
                    {
                        if (j == _optionIndex && _subpageSelected)
                        {
                            _subpages[i].optionsElements[j].hoverObject.SetActive(true);
                        }
                        else
                        {
                            _subpages[i].optionsElements[j].hoverObject.SetActive(false);
                        }
                    }

                    // The current subpage's flag decides whether the shared control icons are
                    // shown.
                    foreach (var go in _controlIconsToDisable)
                    {
                        go.SetActive(!_subpages[i].disableControlIcons);
                    }
                }
                else
                {
                    _subpages[i].subPageImage.sprite = _deselectedSubPageSprite;
                    _subpages[i].parentObject.SetActive(false);

                    for (int j = 0; j < _subpages[i].optionsElements.Count; j++)
                    {
                        _subpages[i].optionsElements[j].hoverObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Resets to the first tab, not entered, whenever the options screen is inactive, so it
            // always reopens in the same state.
            _optionIndex = 0;
            _subPageIndex = 0;
            _subpageSelected = false;
        }

        _previousCanUpdate = canUpdate;
    }
}
