/*
 * Runs the game's front end. It switches between the title, main and options canvases, reads menu
 * input each frame, and starts the scene transitions for new game, continue, credits or quit.
 * Start fills a table that maps each index to an action, matching the order of the button images.
 * Update then polls the menu input system, moves the highlighted index and invokes the chosen
 * action. Every frame, whether a save chunk exists decides if the continue entry at index 0 can be
 * chosen. A short startup delay, an open platform popup or a game already starting holds input
 * back, and the options page follows along through menuMode.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using PRIDETIX.OpenWorld.RegionLoading;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using URandom = UnityEngine.Random;

public class MainMenu : MonoBehaviour
{
    [SerializeField] GameObject _titleScreenCanvas;
    [SerializeField] GameObject _mainMenuCanvas;
    [SerializeField] GameObject _optionsMenuCanvas;
    [SerializeField] GameObject _quitButton;
    [SerializeField] GameObject _switchUserCanvas;

    [SerializeField] InputSystem_Menu _inputSystem;
    [SerializeField] List<Image> _images;
    [SerializeField] List<GameObject> _imageSelectors;
    [SerializeField] Text _versionNumberText;

    [SerializeField] GameEventTrigger _fadeToBlackTrigger;
    [SerializeField] GameEventTrigger _fadeFromBlackTrigger;

    [SerializeField] StudioEventEmitter _browseFmodEvent;
    [SerializeField] StudioEventEmitter _confirmFmodEvent;
    [SerializeField] StudioEventEmitter _backFmodEvent;

    [SerializeField] List<PostProcessProfile> _profiles;
    [SerializeField] OffsetGridLayoutGroup _buttonList;
    /// <summary>
    /// Keys 0 to 4 match the button images in order (load, new, options, credits, quit). _menuIndex
    /// is used both as a key here and as an index into _images.
    /// </summary>
    private Dictionary<int, UnityAction> _menuActions = new Dictionary<int, UnityAction>();
    private int _menuIndex = 0;

    /// <summary>
    /// Counts down in unscaled time toward -1. Menu input is ignored while it is zero or above,
    /// which gives about 1.5 seconds of lockout after the scene starts.
    /// </summary>
    private float _readyForInputDelayTimer = 1.5f;
    public enum MenuMode
    {
        TitleScreen,
        MainMenu,
        Options
    }
    public MenuMode menuMode { get; private set; }

    /// <summary>
    /// Static, so it keeps its value when this scene is loaded again. Only the first MainMenu
    /// instance shows the title screen; later loads open straight on the main menu.
    /// </summary>
    public static bool hasLoaded;

    public SecureEvent<MenuMode> menuModeChangedEvent = new SecureEvent<MenuMode>();
    public InputSystem_Menu inputSystem => _inputSystem;

    #region Flags
    private bool _canContinue;
    private bool _fadedFromBlack;
    private bool _startingGame;
    #endregion

    private Coroutine _menuOptionsRoutine;

    /// <summary>
    /// Refreshes the device data on the menu input system whenever PCInput reports a change.
    /// InitializeMenuActions subscribes it, and Start sets the first value.
    /// </summary>
    void InputChangeReceived()
    {
        _inputSystem.deviceIndexPair.inputDeviceData = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice();
    }

    void Awake()
    {

    }

    /// <summary>
    /// Only the routine at the head of the queue runs. A new routine starts at once only when the
    /// queue was empty; otherwise ReloadScene starts the next one after it finishes.
    /// </summary>
    void QueueRoutine()
	{
        var routine = ReloadScene();
        reloadSceneQueue.Enqueue(routine);

        if (reloadSceneQueue.Count == 1)
        {
            var q = reloadSceneQueue.Peek();
            StartCoroutine(q);
        }
	}

	public static SecureEvent changedTTS = new SecureEvent();

    bool _canReload = true;
    Queue<IEnumerator> reloadSceneQueue = new Queue<IEnumerator>();

    /// <summary>
    /// Fades quickly to black with short real-time pauses on each side, then reloads MainMenu in
    /// place and unloads CreditsMenu, with no loading screen.
    /// </summary>
    IEnumerator ReloadScene()
	{
        _canReload = false;
        yield return new WaitForSecondsRealtime(0.05f);

        ScriptableObjectSingleton<GlobalReferences>.instance.fadeToBlackFastTrigger.Trigger();

        yield return new WaitForSecondsRealtime(0.05f);

        var transitionRequest = new SceneTransitionRequest()
        {
            loadingScreenDelay = 0,
            loadScenes = new List<string>() 
            {
                "MainMenu",
            },
            unloadScenes = new List<string>()
            {
                "MainMenu",
                "CreditsMenu",
            },
            useLoadingScreen = false,
            activeSceneName = "MainMenu",
        };

        SceneTransition.Transition(transitionRequest);

        _canReload = true;
        // Removes itself from the head of the queue before starting the next waiting reload, so
        // requests run one after another.
        reloadSceneQueue.Dequeue();

        if (reloadSceneQueue.Count > 0)
        {
            var q = reloadSceneQueue.Peek();
            StartCoroutine(q);
        }
    }

    void Start()
    {
        _versionNumberText.text = $"v{Application.version}";

        _inputSystem.deviceIndexPair.inputDeviceData = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice();

        InitializeMenuActions();
    }

    /// <summary>
    /// Input is blocked while a platform popup is on screen or the startup timer has not yet passed
    /// zero.
    /// </summary>
    private bool CanUseMenu()
    {
        if (HUD_PlatformPopupController.instance != null)
        {
            if (HUD_PlatformPopupController.instance.popupPresent)
            {
                return false;
            }
        }

        if (_readyForInputDelayTimer >= 0)
        {
            return false;
        }

        return true;
    }

    private void Update()
    {
        // Some of the post processing back in Ice Crystal adjusts the saturation and what-not
        // While this makes it look really pretty in-game, the colors of the actual terrain are a
        // bit off. This just accounts for that.
        foreach (var profile in _profiles)
        {
            DepthOfField fieldOfDepth = null;
            profile.TryGetSettings(out fieldOfDepth);

            if (fieldOfDepth != null)
            {
                fieldOfDepth.active = false;
            }

            var colorGrading = profile.GetSetting<ColorGrading>();

            if (colorGrading != null)
            {
                // Both branches overwrite this starting value. Brightness 0 to 4 maps onto
                // exposure -0.75 to 0, and 4 to 9 maps onto 0 to 1, so the two ranges meet at 0
                // when brightness is 4.
                var targetExposure = 0.25f;

                if (Settings.brightness <= 4)
                {
                    targetExposure = ExtraMath.Map(Settings.brightness, 0, 4, -0.75f, 0);
                }
                else
                {
                    targetExposure = ExtraMath.Map(Settings.brightness, 4, 9, 0, 1f);
                }

                colorGrading.postExposure.value = targetExposure;
            }
        }

        if (CameraFadeUI.instance != null)
        {
            CameraFadeUI.instance.SetCanUseLoadingScreen(true);
        }

        // MoveTowards stops at -1, so after the delay the timer stays negative and CanUseMenu
        // stays true.
        _readyForInputDelayTimer = Mathf.MoveTowards(_readyForInputDelayTimer, -1, Time.unscaledDeltaTime);

        // The fast fade-in fires once, only after the input delay ends and no regions are still
        // loading.
        if (_fadedFromBlack == false && _readyForInputDelayTimer <= 0 && RegionLoading.regionsCurrentlyLoading.Count == 0)
        {
            _fadedFromBlack = true;
            ScriptableObjectSingleton<GlobalReferences>.instance.fadeFromBlackFastTrigger.Trigger();
        }

        // Checked every frame, so the continue entry turns on or greys out as soon as the save
        // chunk appears or disappears.
        if (Platform.serialization.ChunkExists(LoadSlotReceiver.chunkName))
        {
            EnableContinue();
        }
        else
        {
            DisableContinue();
        }

        if (CanUseMenu() == false)
        {
            return;
        }

        if (menuMode == MenuMode.TitleScreen)
        {
            // On Xbox One the title screen waits for user data to load. On other platforms it
            // accepts confirm or pause straight away.
            var hasUserData = true;

            if (Application.platform == RuntimePlatform.XboxOne)
            {
                hasUserData = Platform.serialization.userDataLoaded;
            }

            if ((_inputSystem.confirm.onDown || _inputSystem.pause.onDown) && hasUserData)
            {
                _confirmFmodEvent?.Play();

                SetMenuMode(MenuMode.MainMenu);
            }
        }
        else if (menuMode == MenuMode.MainMenu)
        {
            // _startingGame stays true once a new or loaded game begins, so a second confirm
            // cannot start another transition.
            if (_inputSystem.confirm.onDown && _startingGame == false)
            {
                _confirmFmodEvent?.Play();

                _menuActions[_menuIndex].Invoke();
            }

            if (_inputSystem.pause.onDown)
            {
                // Pause switches the signed-in user, but only when the platform allows a user
                // change.
                if (Platform.userEngagement.CanChangeUserMidGame())
                {
                    Platform.userEngagement.ChangeUser();
                    _backFmodEvent?.Play();
                }
            }

            if (_inputSystem.back.onDown)
            {
                _backFmodEvent?.Play();
            }

            // Wraps to 0 after the last entry. With no save, 0 is skipped: on desktop, down from
            // index 4 becomes 0 and then 1.
            if (_inputSystem.moveDown.onDown)
            {
                _menuIndex++;

                if (_menuIndex >= _menuActions.Count)
                {
                    _menuIndex = 0;
                }

                if (_canContinue == false && _menuIndex == 0) { _menuIndex = 1; }

                _browseFmodEvent?.Play();
            }

            // Wraps to the last entry below 0. With no save, up from index 1 becomes 0 and then
            // jumps to Count-1, for example 4 on desktop.
            if (_inputSystem.moveUp.onDown)
            {
                _menuIndex--;

                if (_menuIndex < 0)
                {
                    _menuIndex = _menuActions.Count - 1;
                }

                if (_canContinue == false && _menuIndex == 0) { _menuIndex = _menuActions.Count - 1; }

                _browseFmodEvent?.Play();
            }
        }

        else if (menuMode == MenuMode.Options)
        {
            // Options screen is doing her thing
        }

        // The highlighted entry shows its selector, hides its plain image and grows toward 1.15
        // scale. The other entries ease back to scale 1, at a slower rate.
        for (int i = 0; i < _images.Count; i++)
        {
            if (i == _menuIndex)
            {
                _imageSelectors[i].SetActive(true);
                _images[i].enabled = false;
                _images[i].transform.localScale = Vector3.Lerp(_images[i].transform.localScale, Vector3.one * 1.15f, Time.deltaTime * 30);
            }
            else
            {
                _imageSelectors[i].SetActive(false);
                _images[i].enabled = true;
                _images[i].transform.localScale = Vector3.Lerp(_images[i].transform.localScale, Vector3.one, Time.deltaTime * 16);
            }
        }
    }

    private void EnableContinue()
    {
        _images[0].color = new Color(1, 1, 1, 1);
        _canContinue = true;
    }

    private void DisableContinue()
    {
        _images[0].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        _canContinue = false;

        // Moves the highlight off the disabled continue entry, so confirm cannot land on it.
        if (_menuIndex == 0) { _menuIndex = 1; }
    }
    
    /// <summary>
    /// The keys must stay in the same order as _images and _imageSelectors. Update indexes all
    /// three with the same _menuIndex.
    /// </summary>
    private void InitializeMenuActions()
    {
        _menuActions.Add(0, SelectLoadGame);
        _menuActions.Add(1, SelectNewGame);
        _menuActions.Add(2, SelectOptions);
        _menuActions.Add(3, SelectCredits);

        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer)
        {
            _menuActions.Add(4, SelectQuit);
        }
        else
        {
            // Outside desktop players there is no quit action, so the last image and selector are
            // dropped to keep them the same length as the four actions, and the button layout is
            // tightened.
            _quitButton.SetActive(false);
            _images.RemoveAt(_images.Count - 1);
            _imageSelectors.RemoveAt(_imageSelectors.Count - 1);

            _buttonList.spacing = new Vector2(0, 10);
            _buttonList.padding.top = 15;
        }

        if (hasLoaded == true)
        {
            SetMenuMode(MenuMode.MainMenu);
        }
        else
        {
            SetMenuMode(MenuMode.TitleScreen);
            hasLoaded = true;
        }

        // Subscribed here, after the action table is built, so InputChangeReceived starts
        // receiving input-change events from PCInput.
        PCInput.inputChangedEvent.AddListener(InputChangeReceived);
    }

    /// <summary>
    /// Exactly one of the three canvases stays active. Listeners such as the options page are told
    /// about the new mode.
    /// </summary>
    public void SetMenuMode(MenuMode newMenuMode)
    {
        menuMode = newMenuMode;
        _titleScreenCanvas.SetActive(menuMode == MenuMode.TitleScreen);
        _mainMenuCanvas.SetActive(menuMode == MenuMode.MainMenu);
        _optionsMenuCanvas.SetActive(menuMode == MenuMode.Options);
        
        menuModeChangedEvent?.Invoke(newMenuMode);
    }

    void SelectNewGame()
    {
        // If the key exists, open the dialog. The actions continue through there
        if (Platform.serialization.ChunkExists(LoadSlotReceiver.chunkName))
        {
            ScriptableObjectSingleton<GlobalReferences>.instance.newGameStartedTrigger.Trigger();
        }
        else
        {
            ProceedWithNewGame(null);
        }
    }

    public void ProceedWithNewGame(GameEventInfo info)
    {
        LoadSlotReceiver.loadFromSlot = false;
        LoadSlotReceiver.useSlot = false;
        _startingGame = true;
        StartCoroutine(NewGameRoutine());
    }

    /// <summary>
    /// Does nothing unless a save chunk was found this frame. Otherwise it marks the slot for
    /// loading and blocks further menu confirms.
    /// </summary>
    void SelectLoadGame()
    {
        if (_canContinue == true)
        {
            LoadSlotReceiver.useSlot = true;
            LoadSlotReceiver.loadFromSlot = true;

            _startingGame = true;
            StartCoroutine(LoadGameRoutine());
        }
    }

    /// <summary>
    /// The one-second real-time wait gives the fade to black time to finish before the transition.
    /// Overworld is listed in both the unload and load lists, so it is replaced by a fresh copy.
    /// </summary>
    IEnumerator NewGameRoutine()
    {
        _fadeToBlackTrigger.Trigger();
        yield return new WaitForSecondsRealtime(1.0f);

        var transitionRequest = new SceneTransitionRequest()
        {
            loadingScreenDelay = 0,
            loadScenes = new List<string>()
            {
                "Cinematic",
                "Overworld"
            },
            unloadScenes = new List<string>()
            {
                "MainMenu",
                "Overworld",
            },
            useLoadingScreen = true,
            activeSceneName = "Cinematic",
        };

        SceneTransition.Transition(transitionRequest);

        // Waits for the transition to finish plus one more frame, then fades back in over the
        // cinematic.
        yield return new WaitWhile(() => SceneTransition.transitioning);
        yield return 0;

        _fadeFromBlackTrigger.Trigger();
    }

    /// <summary>
    /// Unlike the new-game routine, this one does not wait for the transition or fade back in.
    /// </summary>
    IEnumerator LoadGameRoutine()
    {
        _fadeToBlackTrigger.Trigger();
        yield return new WaitForSecondsRealtime(1.0f);

        var transitionRequest = new SceneTransitionRequest()
        {
            loadingScreenDelay = 0,
            loadScenes = new List<string>()
            {
                "Game"
            },
            unloadScenes = new List<string>()
            {
                "MainMenu",
                "Overworld",
            },
            useLoadingScreen = true,
            activeSceneName = "Game"
        };

        SceneTransition.Transition(transitionRequest);
    }

    void SelectQuit()
    {
        Application.Quit();
    }

    void SelectOptions()
    {
        SetMenuMode(MenuMode.Options);
    }
    /// <summary>
    /// Switches to the credits scene straight away, with no fade and no loading screen. ReloadScene
    /// is the one that unloads CreditsMenu when returning here.
    /// </summary>
    void SelectCredits()
    {
        var transitionRequest = new SceneTransitionRequest()
        {
            loadingScreenDelay = 0,
            loadScenes = new List<string>()
            {
                "CreditsMenu"
            },
            unloadScenes = new List<string>()
            {
                "MainMenu",
                "Overworld",
            },
            useLoadingScreen = false,
        };

        SceneTransition.Transition(transitionRequest);
    }
}
