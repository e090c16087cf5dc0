/*
 * Shows tutorial prompts from an actor's conversations. When a Tutorial conversation starts, the
 * HUD subscribes to each ConAct_TutorialPrompt action, whose start, press, end and cancel events
 * drive the body text, the button icons and the window's visibility. A start event opens the
 * window, a press pulses an icon, an end shows a completion message for about two seconds, and a
 * cancel closes the window on the next frame. Update does the actual hiding once _closeTimer runs
 * out, and the body is redrawn when the language or input device changes.
 */
using UnityEngine;
using TMPro;
using PRIDETIX.Texto;
using UnityEngine.Events;
using PRIDETIX.Common.Utility;
using Object = UnityEngine.Object;
using System.Collections.Generic;

public class HUD_Tutorial : HUD_Element
{
    [SerializeField] TextMeshProUGUI _headerText = null;
    [SerializeField] TextMeshProUGUI _bodyText = null;
    [SerializeField] GameObject _buttonsRoot = null;
    [SerializeField] InputIconAssigner[] _buttonPrompts = null;
    [SerializeField] ButtonStringID[] _buttonStrings = null;
    [SerializeField] TextoData _goodJobData = null;

    Actor_Conversation _actorConversation = null;
    Conversation _currentConversation = null;
    bool _windowActive = false;
    float _closeTimer = 0.0f;

    TextoData _bodyTexto = null;
    TMP_FontAsset _baseFont = null;
    Material _baseMaterial = null;

    void Start()
    {
        // The base font and material cached here are what TextoAutoAssigner.AssignFont restores on
        // every redraw and every new prompt.
        _parentObject.SetActive( false );

        _baseFont = _bodyText.font;
        _baseMaterial = _bodyText.fontSharedMaterial;

        _bodyText.spriteAsset = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice().tmpSpriteAsset;

        Texto.languageUpdatedEvent.AddListener( UpdateText );
        PCInput.inputChangedEvent.AddListener( InputChangeReceived );
    }

    void InputChangeReceived()
    {
        // Switches the inline sprite asset to the new device's, then redraws the body so its text
        // is rebuilt with it.
        if( _bodyText != null )
        {
            _bodyText.spriteAsset = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice().tmpSpriteAsset;
        }

        UpdateText();
    }

    void UpdateText()
    {
        // Nothing is redrawn until StartEvent has stored a body in _bodyTexto.
        if( _bodyText != null && _bodyTexto != null )
        {
            _bodyText.text = _bodyTexto;
            TextoAutoAssigner.AssignFont( _bodyText , _baseFont , _baseMaterial );
        }
    }

    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();

        _actorConversation = _currentActor.GetBehaviour<Actor_Conversation>();

        // Only actors with an Actor_Conversation feed this HUD; otherwise no tutorial events
        // arrive.
        if( _actorConversation != null )
        {
            _actorConversation.startConversationEvent.AddListener( ConversationStarted );
        }
    }

    protected override void Update()
    {
        base.Update();

        // While the window is inactive, _closeTimer counts down and the panel is hidden once it
        // reaches zero. EndEvent sets 2, so the completion text stays up about two seconds;
        // CancelEvent sets 0, so the panel hides on the next Update.
        if( !_windowActive )
        {
            if( _closeTimer > 0.0f )
            {
                _closeTimer -= Time.deltaTime;
            }
            else
            {
                _parentObject.SetActive( false );
            }
        }
    }

    void ConversationStarted( Conversation newConversation )
    {
        _currentConversation = newConversation;

        if( newConversation.conversationType == Conversation.ConversationType.Tutorial )
        {
            // Listeners are added to every prompt action in the conversation up front, so each
            // prompt opens the window when its own start event fires.
            foreach( ConversationAction action in _currentConversation.actions )
            {
                if( action is ConAct_TutorialPrompt )
                {
                    ConAct_TutorialPrompt promptAction = (ConAct_TutorialPrompt)action;

                    promptAction.startEvent.AddListener( StartEvent );
                    promptAction.pressEvent.AddListener( PressEvent );
                    promptAction.endEvent.AddListener( EndEvent );
                    promptAction.cancelEvent.AddListener( CancelEvent );
                }
            }
        }
        else
        {
            // Any non-tutorial conversation closes the window at once.
            CancelEvent();
        }
    }

    void StartEvent( TextoData header , TextoData body , ConAct_TutorialPrompt.ButtonPress[] buttons )
    {
        // The base font is restored before the new body is assigned. _bodyTexto keeps the body so
        // language and input changes can redraw it.
        TextoAutoAssigner.AssignFont( _bodyText , _baseFont , _baseMaterial );

        _bodyTexto = body;
        _bodyText.text = body;
        // The button row is turned on here, and SetSprites may turn it off again when the prompt
        // has no buttons.
        _buttonsRoot.SetActive( true );
        _windowActive = true;
        _parentObject.SetActive( true );

        SetSprites( buttons );
    }

    void PressEvent( int index )
    {
        // Indexes past the last prompt slot are ignored. Otherwise that slot's image scales
        // between 1 and 1.75 along the shared pingPong curve.
        if( index < _buttonPrompts.Length )
            StartCoroutine( UIAnimations.Scale( _buttonPrompts[index].image.rectTransform , ScriptableObjectSingleton<AnimationCurves>.instance.pingPong , Vector3.one , Vector3.one * 1.75f , 6.0f ) );
    }

    void EndEvent( )
    {
        // The body switches to the _goodJobData text while the window stays visible until Update
        // finishes the countdown.
        _bodyText.text = _goodJobData;

        _windowActive = false;
        _buttonsRoot.SetActive( false );
        _closeTimer = 2.0f;
    }

    void CancelEvent()
    {
        _windowActive = false;
        _buttonsRoot.SetActive( false );
        _closeTimer = 0.0f;
    }

    void SetSprites( ConAct_TutorialPrompt.ButtonPress[] buttons )
    {
        // An empty array or a first entry of NONE hides the whole button row. Otherwise slots get
        // icons in order and spare slots are hidden: two buttons with three slots show slots 0 and
        // 1 and hide slot 2, and buttons beyond the slot count get no slot.
        if( buttons.Length > 0 && buttons[0] != ConAct_TutorialPrompt.ButtonPress.NONE )
        {
            List<string> spriteStrings = GetSpriteStrings( buttons );

            for( int i = 0; i < _buttonPrompts.Length; i++ )
            {
                if( i < spriteStrings.Count )
                {
                    _buttonPrompts[i].gameObject.SetActive( true );
                    _buttonPrompts[i].OverrideIconId( spriteStrings[i] );
                }
                else
                {
                    _buttonPrompts[i].gameObject.SetActive( false );
                }
            }
        }
        else
        {
            _buttonsRoot.gameObject.SetActive( false );
        }
    }

    List<string> GetSpriteStrings( ConAct_TutorialPrompt.ButtonPress[] buttons )
    {
        List<string> output = new List<string>();

        // For Arabic the order is reversed, so buttons [A, B] fill the slots as [B, A].
        if( Texto.currentLanguage == TextoLanguage.Arabic )
        {
            for( int i = buttons.Length - 1; i >= 0; i-- )
            {
                output.Add( GetButtonStringID( buttons[i] ) );
            }
        }
        else
        {
            for( int i = 0; i < buttons.Length; i++ )
            {
                output.Add( GetButtonStringID( buttons[i] ) );
            }
        }

        return output;
    }

    string GetButtonStringID( ConAct_TutorialPrompt.ButtonPress button )
    {
        // The first entry whose button matches wins; with no match an empty string is returned.
        foreach( ButtonStringID idStruct in _buttonStrings )
        {
            if( idStruct.button == button )
            {
                return idStruct.id;
            }
        }

        return "";
    }
}
