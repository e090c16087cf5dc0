/*
 * Drives the full-screen fade and the loading-screen overlay, which live in a separate
 * "CameraFade" scene requested once after the first scene loads. Fade requests arrive as game
 * events. A slow fade goes through the Animator, while a fast fade moves two per-player black
 * images toward a target alpha every frame. Update also resizes every loading-screen background to
 * cover the canvas, and the public methods either show one random loading screen with one random
 * fact or hide them all. Start must run before any events arrive, because it publishes the
 * instance and subscribes the listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class CameraFadeUI : MonoBehaviour
{
    //Singleton
    public static CameraFadeUI instance { get; private set; }

    /// <summary>
    /// Runs once after the first scene finishes loading. It asks the scene transition system to add
    /// the overlay scene without showing a loading screen.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.AfterSceneLoad)]
    static void EnforceSceneLoad()
    {
        SceneTransitionRequest request = new SceneTransitionRequest() { useLoadingScreen = false };
        request.loadScenes = new List<string>() { "CameraFade" };
        SceneTransition.Transition(request);
    }

    [SerializeField]
    private RectTransform _canvasRect;

    [SerializeField]
    private Image _faderImage;

    [SerializeField]
    private GameEventData _fadeToBlackEvent;
    [SerializeField]
    private GameEventData _fadeFromBlackEvent;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Image _fastFaderImageP1;
    /// <summary>
    /// Current and target alpha of the first player's fast fader; Update eases the current value
    /// toward the target.
    /// </summary>
    private float _fastFaderCurrentP1;
    private float _fastFaderTargetP1;

    [SerializeField]
    private Image _fastFaderImageP2;
    private float _fastFaderCurrentP2;
    private float _fastFaderTargetP2;

    [SerializeField]
    private GameObject _loadscreenBacking;
    
    [System.Serializable]
    public class LoadingScreen
    {
        public GameObject parentObject;
        public RectTransform backgrounds;
        public List<GameObject> factObjects;
    }

    [SerializeField]
    private List<LoadingScreen> _loadingScreens;

    [SerializeField]
    private Image _loadingIcon;

    /// <summary>
    /// Only stored here, through SetCanUseLoadingScreen, for other code to read.
    /// </summary>
    public bool canUseLoadingScreen { get; private set; }

    /// <summary>
    /// Records whether the slow animator fade is at black, so each Animator trigger fires only on a
    /// real change and repeated requests are ignored.
    /// </summary>
    private bool _fadedToBlack;
    
    void Start()
    {
        // Set in Start rather than Awake, so instance stays null until the overlay scene's Start
        // has run.
        instance = this;
        _fastFaderTargetP1 = 0f;
        _fastFaderTargetP2 = 0f;
        _fastFaderCurrentP1 = 0f;
        _fastFaderCurrentP2 = 0f;

        _fadeToBlackEvent.AddListener(FadeToBlackReceived);
        _fadeFromBlackEvent.AddListener(FadeFromBlackReceived);

        _loadingIcon.gameObject.SetActive(false);
    }

    void Update()
    {
        // The computed size does not depend on the screen index, so every background gets the same
        // size. It is recomputed every frame so it follows resolution changes.
        for (int i = 0; i < _loadingScreens.Count; i++)
        {
            float loadingScreenWidth = 0f;
            float loadingScreenHeight = 0f;

            float screenRatioX = 16f;
            float screenRatioY = 9f;

            float screenWidth = Screen.width;
            float screenHeight = Screen.height;

            // A screen wider than 16:9 takes the width branch: 2560x1080 gives width = canvas
            // width and height = twice that. A 1920x1080 screen is exactly 16:9, is not greater,
            // and takes the height branch.
            if ((screenWidth / screenHeight) > (screenRatioX / screenRatioY))
            {
                loadingScreenWidth = _canvasRect.rect.width;
                loadingScreenHeight = _canvasRect.rect.width * 2f;
            }
            else
            {
                loadingScreenWidth = _canvasRect.rect.height * 2f;
                loadingScreenHeight = _canvasRect.rect.height;
            }

            // The extra 5 units on each axis leave a margin so no edge of the canvas shows around
            // the background.
            _loadingScreens[i].backgrounds.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, loadingScreenWidth + 5f);
            _loadingScreens[i].backgrounds.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, loadingScreenHeight + 5f);
        }

        // Alpha moves by unscaledDeltaTime/0.15 per frame, so a full 0-to-1 fade takes 0.15
        // seconds of real time and still runs while timeScale is 0.
        _fastFaderCurrentP1 = Mathf.MoveTowards(_fastFaderCurrentP1, _fastFaderTargetP1, Time.unscaledDeltaTime / 0.15f);
        _fastFaderImageP1.color = new Color(0f, 0f, 0f, _fastFaderCurrentP1);

        _fastFaderCurrentP2 = Mathf.MoveTowards(_fastFaderCurrentP2, _fastFaderTargetP2, Time.unscaledDeltaTime / 0.15f);
        _fastFaderImageP2.color = new Color(0f, 0f, 0f, _fastFaderCurrentP2);
    }

    /// <summary>
    /// A "Fast" event targets player 1 or 2 by its "Player" int; any other value, or no "Player"
    /// int at all, fades both. Any other event uses the animator fade. The loading icon is shown in
    /// every case.
    /// </summary>
    void FadeToBlackReceived(GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetBool("Fast"))
        {
            if (gameEventInfo.HasInt("Player"))
            {
                if (gameEventInfo.GetInt("Player") == 1)
                {
                    _fastFaderTargetP1 = 1f;
                }
                else if (gameEventInfo.GetInt("Player") == 2)
                {
                    _fastFaderTargetP2 = 1f;
                }
                else
                {
                    _fastFaderTargetP1 = 1f;
                    _fastFaderTargetP2 = 1f;
                }
            }
            else
            {
                _fastFaderTargetP1 = 1f;
                _fastFaderTargetP2 = 1f;
            }
        }
        else
        {
            // Only triggers when not already at black, so a second request can't queue an extra
            // animator trigger.
            if (!_fadedToBlack)
            {
                _fadedToBlack = true;
                _animator.SetTrigger("FadeToBlack");
            }
        }
        _loadingIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors FadeToBlackReceived with the same player selection, but sets the targets to 0. It
    /// fades the animator back only if the slow fade is at black, and it hides the loading icon.
    /// </summary>
    void FadeFromBlackReceived(GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetBool("Fast"))
        {
            if (gameEventInfo.HasInt("Player"))
            {
                if (gameEventInfo.GetInt("Player") == 1)
                {
                    _fastFaderTargetP1 = 0f;
                }
                else if (gameEventInfo.GetInt("Player") == 2)
                {
                    _fastFaderTargetP2 = 0f;
                }
                else
                {
                    _fastFaderTargetP1 = 0f;
                    _fastFaderTargetP2 = 0f;
                }
            }
            else
            {
                _fastFaderTargetP1 = 0f;
                _fastFaderTargetP2 = 0f;
            }
        }
        else
        {
            if (_fadedToBlack)
            {
                _fadedToBlack = false;
                _animator.SetTrigger("FadeFromBlack");
            }
        }
        _loadingIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows exactly one loading screen and one of its fact objects. Both are chosen with integer
    /// Random.Range, whose upper bound is exclusive, so three screens give index 0, 1 or 2. With no
    /// screens the loop does nothing and only the backing and icon change.
    /// </summary>
    public void EnableRandomLoadingScreen()
    {
        _loadscreenBacking.SetActive(false);
        _loadingIcon.gameObject.SetActive(true);
        var chosenScreen = Random.Range(0, _loadingScreens.Count);
        for (int i = 0; i < _loadingScreens.Count; i++)
        {
            if (i == chosenScreen)
            {
                // The fact panel is chosen anew on each call, so the same screen can show a
                // different fact.
                var chosenPanel = Random.Range(0, _loadingScreens[i].factObjects.Count);
                for (int j = 0; j < _loadingScreens[i].factObjects.Count; j++)
                {
                    if (j == chosenPanel)
                    {
                        _loadingScreens[i].factObjects[j].SetActive(true);
                    }
                    else
                    {
                        _loadingScreens[i].factObjects[j].SetActive(false);
                    }
                }

                _loadingScreens[i].parentObject.SetActive(true);
            }
            else
            {
                _loadingScreens[i].parentObject.SetActive(false);
            }
        }
        _loadingIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the backing, the icon and every loading screen. The fact objects keep their last
    /// active state until the next EnableRandomLoadingScreen.
    /// </summary>
    public void DisableLoadingScreen()
    {
        _loadscreenBacking.SetActive(false);
        _loadingIcon.gameObject.SetActive(false);
        for (int i = 0; i < _loadingScreens.Count; i++)
        {
            _loadingScreens[i].parentObject.SetActive(false);
        }
        _loadingIcon.gameObject.SetActive(false);
    }

    public void SetCanUseLoadingScreen(bool can)
    {
        canUseLoadingScreen = can;
    }
}
