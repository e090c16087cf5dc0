/*
 * Runs a two-level options page: a column of subpage tabs and, once a tab is entered, its
 * OptionsElement rows, which receive the menu's directional, confirm and back input. Start listens
 * to GameOptions' load and save events and requests a load. It then drops two rows on consoles and
 * debug subpages in release mode, and binds every remaining row to this menu. Each UpdatePage
 * changes _subPageIndex, _optionIndex and _subpageSelected from input, then redraws all subpages
 * from those three fields. Rows call SetSubpage and SetSubpageElements to jump between pages or
 * replace a page's rows, and OnDestroy unhooks the listeners and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PRIDETIX.Common;

public class GameMenu_Options : GameMenuPage
{
    /// <summary>
    /// One tab of the page. Debug pages are removed in release mode, hidden pages are skipped by
    /// tab navigation, and disableControlIcons hides the shared control icons while this page is
    /// current.
    /// </summary>
    [System.Serializable]
    public class Subpage
    {
        public GameObject parentObject;
        public Image subPageImage;
        public List<OptionsElement> optionsElements;
        /// <summary>
        /// Scroll step per row: while entered, the root eases toward startingScrollAmount +
        /// _optionIndex * scrollAmount, e.g. start 0, step 40, row 3 gives 120; a value within
        /// 0.001 of zero turns scrolling off.
        /// </summary>
        public float scrollAmount;
        public bool debug;
        public bool hidden;
        public bool disableControlIcons;

        [HideInInspector] public float currentScrollAmount;

        /// <summary>
        /// The root's anchored y captured by Initialize, which Start calls for each subpage left
        /// after pruning; it is the base of the scroll target.
        /// </summary>
        public float startingScrollAmount { get; private set; }

        public void Initialize()
        {
            startingScrollAmount = parentObject.GetComponent<RectTransform>().anchoredPosition.y;
        }
    }

    [SerializeField]
    private Sprite _selectedSubPageSprite;

    [SerializeField]
    private Sprite _deselectedSubPageSprite;

    [SerializeField]
    private GameObject _multiplayerElement;

    [SerializeField]
    private List<Subpage> _subpages;

    [SerializeField] private GameObject _qualitySetting;
    [SerializeField] private GameObject _resolutionSetting;

    [SerializeField] private GameObject[] _controlIconsToDisable;

    /// <summary>
    /// False while browsing tabs, true while input goes to the rows of _subPageIndex.
    /// </summary>
    private bool _subpageSelected;
    private int _subPageIndex;
    private int _optionIndex;

    /// <summary>
    /// Zeroed on every frame inside a subpage; while browsing tabs it counts up, capped at 10, and
    /// UsingBackButton reads it.
    /// </summary>
    private float _timeSinceSubpageSelected;

    private void Start()
    {
        // Listeners go in before Load so that a load event it raises can reach ChunkLoaded.
        GameOptions.optionsLoadedEvent.AddListener(ChunkLoaded);
        GameOptions.optionsSavedEvent.AddListener(ChunkSaved);

        GameOptions.Load();

        _subPageIndex = 0;
        _subpageSelected = false;

        // On these consoles, rows 2 and 1 of subpage 2 are removed and the resolution and quality
        // objects are hidden. Index 2 goes first because removing 1 first would shift the other
        // row down to 1.
        if (Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.XboxOne || Application.platform == RuntimePlatform.Switch)
        {
            _subpages[2].optionsElements.RemoveAt(2);
            _resolutionSetting.SetActive(false);

            _subpages[2].optionsElements.RemoveAt(1);
            _qualitySetting.SetActive(false);
        }

        // Removing back to front keeps the unvisited lower entries in place; later subpages shift
        // down, so fixed indices used afterwards address the pruned list.
        if (PRIDETIX.Common.Utility.ScriptableObjectSingleton<ApplicationConfigData>.instance.releaseMode)
        {
            for (int i = _subpages.Count - 1; i >= 0; i--)
            {
                if (_subpages[i].debug)
                {
                    if (_subpages[i].subPageImage != null)
                    {
                        _subpages[i].subPageImage.gameObject.SetActive(false);
                    }

                    _subpages[i].parentObject.gameObject.SetActive(false);
                    _subpages.RemoveAt(i);
                }
            }
        }

        for (int i = _subpages.Count - 1; i >= 0; i--)
        {
            _subpages[i].Initialize();

            if (_subpages[i].hidden)
            {
                _subpages[i].parentObject.gameObject.SetActive(false);
            }

            foreach (OptionsElement element in _subpages[i].optionsElements)
            {
                element.Initialize(this);
            }
        }

        // The multiplayer row and subpage 6 follow Multiplayer.multiplayer as it stands now; while
        // it is off, tab navigation skips subpage 6.
        _multiplayerElement.SetActive(Multiplayer.multiplayer);

        _subpages[6].hidden = !Multiplayer.multiplayer;
    }

    /// <summary>
    /// Listeners are removed before Save, so the save event it raises no longer reaches this menu.
    /// </summary>
    private void OnDestroy()
    {
        GameOptions.optionsLoadedEvent.RemoveListener(ChunkLoaded);
        GameOptions.optionsSavedEvent.RemoveListener(ChunkSaved);

        GameOptions.Save();
    }

    /// <summary>
    /// With loaded values, each row reads its own key. With none, every row writes its current
    /// state into a new, empty SavableValues instead.
    /// </summary>
    private void ChunkLoaded(SaveChunk.SavableValues values)
    {
        if (values != null)
        {
            for (int i = 0; i < _subpages.Count; i++)
            {
                foreach (OptionsElement element in _subpages[i].optionsElements)
                {
                    element.Load(values);
                }
            }
        }
        else
        {
            ChunkSaved(new SaveChunk.SavableValues());
        }
    }

    private void ChunkSaved(SaveChunk.SavableValues values)
    {
        if (values != null)
        {
            for (int i = 0; i < _subpages.Count; i++)
            {
                foreach (OptionsElement element in _subpages[i].optionsElements)
                {
                    element.Save(values);
                }
            }
        }
    }

    /// <summary>
    /// True only inside a subpage while the timer is below 0.15 s. Because UpdatePage zeroes the
    /// timer on every frame inside a subpage, the check matters only just after entering, while the
    /// timer still holds the time spent browsing tabs.
    /// </summary>
    public override bool UsingBackButton()
    {
        if (_timeSinceSubpageSelected < 0.15f && _subpageSelected)
        {
            return true;
        }

        return false;
    }

    public override void UpdatePage()
    {
        base.UpdatePage();

        if (_subpageSelected)
        {
            _timeSinceSubpageSelected = 0;

            // Tab left or right leaves the subpage and resets to the first tab and row; the checks
            // below still run this frame against subpage 0, row 0.
            if (parentGameMenu.input.inputSystem_Menu.tabLeft.onDown || parentGameMenu.input.inputSystem_Menu.tabRight.onDown)
            {
                Tab();
                _subPageIndex = 0;
                _optionIndex = 0;
                _subpageSelected = false;
            }

            // Unscaled time keeps scrolling while timeScale is 0. At 60 fps the factor is 0.4,
            // closing 40% of the gap per frame; below 24 fps Lerp clamps it to 1 and the page
            // snaps.
            if (Mathf.Abs(_subpages[_subPageIndex].scrollAmount) > 0.001f)
            {
                Vector2 currentRectPos = _subpages[_subPageIndex].parentObject.GetComponent<RectTransform>().anchoredPosition;
                currentRectPos.y = Mathf.Lerp(currentRectPos.y, _subpages[_subPageIndex].startingScrollAmount + _optionIndex * _subpages[_subPageIndex].scrollAmount, Time.unscaledDeltaTime * 24.0f);
                _subpages[_subPageIndex].parentObject.GetComponent<RectTransform>().anchoredPosition = currentRectPos;
            }

            // Back notifies the current row, then returns to tab browsing on the same tab.
            if (parentGameMenu.input.inputSystem_Menu.back.onDown)
            {
                _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveBack();

                _optionIndex = 0;
                _subpageSelected = false;
            }
            else if (parentGameMenu.input.inputSystem_Menu.confirm.onDown)
            {
                Confirm();
                _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveSelect();
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveLeft.onDown)
            {
                Browse();
                _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveLeft();
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveRight.onDown)
            {
                Browse();
                _subpages[_subPageIndex].optionsElements[_optionIndex].ReceiveRight();
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveDown.onDown)
            {
                // Wraps from the last row to the first, e.g. with 4 rows, 3 becomes 0. The new row
                // gains hover before the old one loses it, and with a single row only GainHover
                // fires.
                Browse();

                int previousOptionIndex = _optionIndex;

                _optionIndex++;

                if (_optionIndex >= _subpages[_subPageIndex].optionsElements.Count)
                {
                    _optionIndex = 0;
                }

                _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();

                if (previousOptionIndex != _optionIndex)
                {
                    _subpages[_subPageIndex].optionsElements[previousOptionIndex].LoseHover();
                }
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveUp.onDown)
            {
                Browse();

                int previousOptionIndex = _optionIndex;

                _optionIndex--;

                if (_optionIndex < 0)
                {
                    _optionIndex = _subpages[_subPageIndex].optionsElements.Count - 1;
                }

                _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();

                if (previousOptionIndex != _optionIndex)
                {
                    _subpages[_subPageIndex].optionsElements[previousOptionIndex].LoseHover();
                }
            }
        }
        else
        {
            // Scaled time is used here, so the timer stays put while timeScale is 0.
            _timeSinceSubpageSelected = Mathf.MoveTowards(_timeSinceSubpageSelected, 10.0f, Time.deltaTime);

            // Enters at row 0 with hover; any subpage entered needs at least one row, since row 0
            // is indexed directly.
            if (parentGameMenu.input.inputSystem_Menu.confirm.onDown)
            {
                Confirm();
                _optionIndex = 0;
                _subpageSelected = true;
                _subpages[_subPageIndex].optionsElements[_optionIndex].GainHover();
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveRight.onDown)
            {
                Tab();
                _optionIndex = 0;
                _subpageSelected = true;
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveDown.onDown)
            {
                // Steps at least once and skips hidden subpages with wraparound, e.g. with 7
                // pages, from 5 with 6 hidden it lands on 0. At least one subpage must be visible,
                // or the loop never ends.
                Browse();

                do
                {
                    _subPageIndex++;

                    if (_subPageIndex >= _subpages.Count)
                    {
                        _subPageIndex = 0;
                    }
                }
                while (_subpages[_subPageIndex].hidden);
            }
            else if (parentGameMenu.input.inputSystem_Menu.moveUp.onDown)
            {
                Browse();

                do
                {
                    _subPageIndex--;

                    if (_subPageIndex < 0)
                    {
                        _subPageIndex = _subpages.Count - 1;
                    }
                }
                while (_subpages[_subPageIndex].hidden);
            }
        }

        // Only the current page is active and uses the selected tab sprite. Only its current row
        // shows hover, and only while entered, and the control icons follow its flag.
        for (int i = 0; i < _subpages.Count; i++)
        {
            if (i == _subPageIndex)
            {
                if (_subpages[i].subPageImage != null)
                {
                    _subpages[i].subPageImage.sprite = _selectedSubPageSprite;
                }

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

                foreach (GameObject controlIcon in _controlIconsToDisable)
                {
                    controlIcon.SetActive(!_subpages[i].disableControlIcons);
                }
            }
            else
            {
                if (_subpages[i].subPageImage != null)
                {
                    _subpages[i].subPageImage.sprite = _deselectedSubPageSprite;
                }

                _subpages[i].parentObject.SetActive(false);

                for (int j = 0; j < _subpages[i].optionsElements.Count; j++)
                {
                    _subpages[i].optionsElements[j].hoverObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Jumps to another subpage at row 0 without changing _subpageSelected or firing hover hooks;
    /// the index must address the pruned list.
    /// </summary>
    public void SetSubpage(int newSubpageIndex)
    {
        _subPageIndex = newSubpageIndex;
        _optionIndex = 0;
    }

    /// <summary>
    /// Replaces a subpage's rows and binds them to this menu, leaving _optionIndex unchanged;
    /// OpenDebugMissions follows this with SetSubpage, which resets it to 0.
    /// </summary>
    public void SetSubpageElements(int subpageIndex, List<OptionsElement> newOptionsElements)
    {
        _subpages[subpageIndex].optionsElements = newOptionsElements;

        foreach (OptionsElement element in _subpages[subpageIndex].optionsElements)
        {
            element.Initialize(this);
        }
    }
}
