/*
 * Drives the top and bottom letterbox bars from one fill value that eases toward 1 when enabled
 * and toward 0 when disabled. The state is set directly or through the global letterbox event, and
 * Cutscenes.inCutscene is kept in step with it.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.UI;

public class HUD_Letterbox : HUD_Element
{
    [SerializeField] private Image _topBar = null;
    [SerializeField] private Image _bottomBar = null;

    public bool letterboxEnabled { get; private set; }
    private float _letterboxTimer = 0.0f;

    public void EnableLetterbox()
    {
        letterboxEnabled = true;
        // The minimap and mission objectives elements read this flag to hide themselves.
        Cutscenes.inCutscene = true;
    }

    public void DisableLetterbox()
    {
        letterboxEnabled = false;
        Cutscenes.inCutscene = false;
    }

    void Start()
    {
        ScriptableObjectSingleton<GlobalReferences>.instance.letterboxEvent.AddListener(LetterboxReceived);
    }

    void LetterboxReceived(PRIDETIX.Common.GameEvents.GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetBool("Enable"))
        {
            EnableLetterbox();
        }
        else
        {
            DisableLetterbox();
        }
    }

    protected override void Update()
    {
        base.Update();

        //Update letterbox
        _topBar.fillAmount = _letterboxTimer;
        // The fill is applied before the timer advances, so the bars show the previous frame's
        // value.
        _bottomBar.fillAmount = _letterboxTimer;

        if(letterboxEnabled)
        {
            // Opening takes 0.5 s, a rate of 2 per second; closing takes 0.25 s at 4 per second.
            // MoveTowards keeps the value within 0 to 1.
            _letterboxTimer = Mathf.MoveTowards(_letterboxTimer, 1.0f, Time.deltaTime / 0.5f);
        }
        else
        {
            _letterboxTimer = Mathf.MoveTowards(_letterboxTimer, 0.0f, Time.deltaTime / 0.25f);
        }
    }
}
