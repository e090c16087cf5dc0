/*
 * Runs the pause menu, which is loaded as its own scene and shows a row of pages that slide
 * sideways around the current one. Tab inputs switch pages, and back or pause closes the menu.
 * Awake sets the static open flag, hides player HUDs, gives each page its starting slot and hooks
 * the quit and resume events. Each frame Update fits the scalers to the aspect ratio, reads menu
 * input, realigns every page and ticks only the current page. Resume closes the menu through a
 * coroutine that fades out, unloads the scene, restores HUDs and unpauses.
 */
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;
using PRIDETIX.Common.GameEvents;
using TMPro;
using UnityEngine.Events;

public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Static so GameMenuReceiver can check and set it before this scene exists; it is cleared on
    /// close, on quit and in OnDestroy.
    /// </summary>
    public static bool open = false;
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private RectTransform _canvasTransform;

    [SerializeField]
    private List<GameMenuPage> _gameMenuPages;

    [SerializeField]
    private List<RectTransform> _headerTransforms;
    [SerializeField]
    private RectTransform _headerSelectionTransform;
    [SerializeField]
    private List<TextMeshProUGUI> _headerTexts;

    [SerializeField]
    private Color _normalTextColor;
    [SerializeField]
    private Color _highlightedTextColor;

    [SerializeField]
    private PRIDETIX.Common.GameEvents.GameEventData _resumeEvent;

    [SerializeField]
    private FMODUnity.StudioEventEmitter _tabFmodEvent;
    [SerializeField]
    private FMODUnity.StudioEventEmitter _backFmodEvent;

    [SerializeField]
    private GameObject _tutorialRoot;

    public Actor_Input input { get; private set; }

    private Actor _playerActor;

    /// <summary>
    /// Invoked first in Resume, before the fade and unload start.
    /// </summary>
    public SecureEvent closeEvent { get; private set; } = new SecureEvent();

    [SerializeField]
    private CanvasScaler _pagesScaler;

    [SerializeField]
    private CanvasScaler _headerScaler;

    [SerializeField]
    private Canvas _bgCanvas;

	private void Awake()
    {
        open = true;

        // Overrides the serialized value, so the menu opens on page 1; with three pages the
        // starting slots are -1, 0 and 1.
        _currentPageIndex = 1;

        if (Actor_Player.players.Count > 0)
        {
            _playerActor = Actor_Player.players[0];
        }

        if (_playerActor != null)
        {
            input = _playerActor.GetBehaviour<Actor_Input>();
        }

        for (int i = 0; i < _gameMenuPages.Count; i++)
        {
            _gameMenuPages[i].Initialize(this, i - _currentPageIndex);
        }

        SetHudActive(false);

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
        GlobalReferences.instance.missionQuitCurrentEvent.AddListener(QuitMissionEvent);

        _resumeEvent.AddListener(ResumeReceived);
    
        // The tutorial shows only once, because the stored value is reset to 0 right after it
        // appears.
        if(CustomValues.GetCustomValue("GameMenu.Tutorial") == 1)
        {
            _tutorialRoot.SetActive(true);
            CustomValues.SetCustomValue("GameMenu.Tutorial", 0);
        }
	}

    /// <summary>
    /// A page's slot becomes x = slot × 1.5 canvas widths; for example, slot 1 on a 1920-wide
    /// canvas lands at x 2880.
    /// </summary>
    public Vector2 GetCanvasPositionFromNormalized(Vector2 normalizedPosition)
    {
        return new Vector2(normalizedPosition.x * _canvasTransform.rect.width * 1.5f, normalizedPosition.y * _canvasTransform.rect.height);
    }

    [SerializeField]
    private int _currentPageIndex;

    public GameMenuPage currentPage
    {
        get
        {
            return _gameMenuPages[_currentPageIndex];
        }
    }

	private void Update()
	{
        float standardAspectRatio = 16.0f / 9.0f;
        float width = Screen.width;
        float currentAspectRatio = width / Screen.height;

        // Screens wider than 16:9 (21:9 ≈ 2.33 > 1.78) make both scalers match height (1); others
        // match width (0).
        if(currentAspectRatio > standardAspectRatio)
        {
            _headerScaler.matchWidthOrHeight = 1;
            _pagesScaler.matchWidthOrHeight = 1;
        }
        else
        {
            _headerScaler.matchWidthOrHeight = 0;
            _pagesScaler.matchWidthOrHeight = 0;
        }

        _bgCanvas.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _canvasTransform.rect.width);
        _bgCanvas.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _canvasTransform.rect.height);

        if (input != null)
        {
            // Page switching and closing are ignored while a HUD popup is open.
            if (HUD.currentPopup == null)
            {
                if (input.inputSystem_Menu.tabLeft.onDown)
                {
                    SwitchPage(-1);
                }
                else if (input.inputSystem_Menu.tabRight.onDown)
                {
                    SwitchPage(1);
                }
            
                if (input.inputSystem_Menu.back.onDown)
                {
                    _backFmodEvent?.Play();

                    // A page that handles back itself returns true and keeps the menu open;
                    // otherwise the menu resumes, and the return skips this frame's layout pass.
                    if (!_gameMenuPages[_currentPageIndex].UsingBackButton())
                    {
                        Resume();
                        return;
                    }
                }

                if (input.inputSystem_Menu.pause.onDown)
                {
                    Resume();
                    return;
                }
            }

            // This check sits outside the popup guard, so the tutorial can be dismissed even while
            // a popup is open.
            if (_tutorialRoot.activeInHierarchy && input.inputSystem_Menu.confirm.onDown)
            {
                _tutorialRoot.SetActive(false);
            }
        }

        // The index goes through Modulus with the page count before it is used; the header texts
        // and transforms are indexed by it and must be at least as long as _gameMenuPages.
        _currentPageIndex = _currentPageIndex.Modulus(_gameMenuPages.Count);

        for (int i = 0; i < _gameMenuPages.Count; i++)
        {
            GameMenuPage activePage = _gameMenuPages[i];
            activePage.SetAlignmentIndex(i - _currentPageIndex);
            activePage.AlignPage();

            if (i == _currentPageIndex)
            {
                activePage.UpdatePage();
            }

            _headerTexts[i].color = (i == _currentPageIndex) ? _highlightedTextColor : _normalTextColor;
        }

        _headerSelectionTransform.position = _headerTransforms[_currentPageIndex].position;
	}

    private void SwitchPage(int direction)
    {
        _tabFmodEvent.Play();

        // The old page gets Close before the index moves and the new page gets Open after, so each
        // page sees paired calls.
        _gameMenuPages[_currentPageIndex].Close();

        _currentPageIndex = (_currentPageIndex + direction).Modulus(_gameMenuPages.Count);

        _gameMenuPages[_currentPageIndex].Open();
    }

	private void OnDestroy()
	{
		GlobalReferences.instance.unpauseGameTrigger.Trigger();
        open = false;
	}

	public void Resume()
    {
        closeEvent.Invoke();

        CoroutineRunner.RunCoroutine(CloseRoutine());
    }

    /// <summary>
    /// Static and started through CoroutineRunner rather than on this component, because the scene
    /// holding this menu is unloaded partway through. It freezes game time, fades out, waits 0.25 s
    /// of real time, unloads GameMenu, waits for the transition, frees unused assets, and then
    /// restores HUDs, lifts the freeze and fades back in.
    /// </summary>
    private static IEnumerator CloseRoutine()
    {
        GameTimeFreeze gtf = new GameTimeFreeze("GameMenuCloser");
        GameTime.AddTimeFreeze(gtf);

        GlobalReferences.instance.fadeToBlackFastTrigger.Trigger();
        yield return new WaitForSecondsRealtime(0.25f);
        
        //Unload
        SceneTransitionRequest request = new SceneTransitionRequest()
        {
            unloadScenes = new List<string>() { "GameMenu" },
            useLoadingScreen = false,
            loadingScreenDelay = 0,
            loadScenes = new List<string>()
        };

        SceneTransition.Transition(request);
        yield return null;

        while (SceneTransition.transitioning)
        {
            yield return null;
        }

        yield return null;
        Memory.BeginUnloadUnusedAssets();
        yield return null;

        SetHudActive(true);

        gtf.Destroy();

        GlobalReferences.instance.fadeFromBlackFastTrigger.Trigger();

        GlobalReferences.instance.unpauseGameTrigger.Trigger();
        open = false;
    }

	private void ResumeReceived(GameEventInfo gameEventInfo)
	{
		Resume();
	}

    /// <summary>
    /// Static so CloseRoutine can call it; null HUD entries are skipped.
    /// </summary>
    private static void SetHudActive(bool active)
    {
        if (HUD.playerHUDs != null)
        {
            foreach (HUD playerHUD in HUD.playerHUDs.Values)
            {
                if (playerHUD != null)
                {
                    playerHUD.SetActive(active, true);
                }
            }
        }
    }

	/// <summary>
	/// Quitting to the main menu only unpauses and clears the flag, with none of Resume's fade and
	/// unload.
	/// </summary>
	private void QuitReceived()
	{
		GlobalReferences.instance.unpauseGameTrigger.Trigger();
        open = false;
	}

    /// <summary>
    /// Leaving the current mission closes the menu the normal way, through Resume.
    /// </summary>
    private void QuitMissionEvent(GameEventInfo info)
    {
        Resume();
    }
}
