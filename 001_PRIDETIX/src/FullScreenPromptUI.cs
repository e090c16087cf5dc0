/*
 * Shows a single full-screen text prompt. OpenUI stores the actor, title and text in static fields
 * and spawns the prompt prefab. Its Start pauses the game, plays the open animation and fills in
 * the text. After 0.75 seconds of unscaled time, confirm plays the close animation and closes the
 * prompt half a second later; OnDestroy unpauses.
 */
using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FullScreenPromptUI : MonoBehaviour
{
    private static FullScreenPromptUI _currentUI;
    private static bool _uiOpen = false;
    private static Actor _controlActor;
    /// <summary>
    /// CloseUI does not clear these; each OpenUI overwrites them before Start reads them.
    /// </summary>
    private static string _title;
    private static string _text;
    
    [SerializeField] private GameEventTrigger _pauseTrigger;
    [SerializeField] private GameEventTrigger _unpauseTrigger;
    
    [SerializeField] private Animator _uiAnimator;

    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _textText;

    private Actor_Input _input;

    public static void OpenUI(Actor controlActor, string title, string text)
    {
        if (CanOpenUI(controlActor))
        {
            _uiOpen = true;
            _controlActor = controlActor;
            _title = title;
            _text = text;
            _currentUI = Instantiate(ScriptableObjectSingleton<GlobalReferences>.instance.fullScreenPromptUIPrefab).GetComponent<FullScreenPromptUI>();
        }
    }

    public static void CloseUI()
    {
        if (_controlActor != null && _controlActor.GetBehaviour<Actor_Input>() != null)
        {
            _controlActor.GetBehaviour<Actor_Input>().DisableCharacterInputForFrames(2);
        }

        _uiOpen = false;
        _controlActor = null;
        if (_currentUI != null)
            Destroy(_currentUI.gameObject);
    }

    private static bool CanOpenUI(Actor controlActor)
    {
        if (_uiOpen)
        {
            return false;
        }

        return true;
    }
    

    private void Start()
    {
        // Start dereferences _controlActor below, so OpenUI must be given a non-null actor.
        _pauseTrigger.Trigger();
        // Pause the game out of respect
        _input = _controlActor.GetBehaviour<Actor_Input>();
        _uiAnimator.SetTrigger("Open");
        _titleText.text = _title;
        _textText.text = _text;
        
        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    private void QuitReceived()
    {
        if (_uiOpen)
        {
            CloseUI();
        }
    }

    private float _timeSinceUIOpen;
    
    private void Update()
    {
        if (_uiOpen)
        {
            // Counts unscaled seconds since opening, capped at 10, so the 0.75 second input delay
            // still elapses while time scale is zero.
            _timeSinceUIOpen = Mathf.MoveTowards(_timeSinceUIOpen, 10, Time.unscaledDeltaTime);
            
            if (_timeSinceUIOpen > 0.75f && _input != null)
            {
                // _dismissRoutine stays non-null during the close animation, so repeated presses
                // start only one dismissal.
                if (_input.inputSystem_Menu.confirm.onDown && _dismissRoutine == null)
                {
                    _dismissRoutine = DismissRoutine();
                    StartCoroutine(_dismissRoutine);
                }
            }
        }
    }

    private IEnumerator _dismissRoutine;

    private IEnumerator DismissRoutine()
    {
        // The realtime wait lets the close animation play before CloseUI destroys the object, even
        // with time scale at zero.
        _uiAnimator.SetTrigger("Close");
        yield return new WaitForSecondsRealtime(0.5f);
        _dismissRoutine = null;
        CloseUI();
    }

    private void OnDestroy()
    {
        _unpauseTrigger.Trigger();
    }
}
