/*
 * Shows mission alerts one at a time in a banner. Mission, minigame and horde-wave events push
 * alert coroutines onto a queue, and HUDRoutine runs each to completion before taking the next.
 * Each alert waits a frame, may skip itself if the mission log shows it no longer applies, waits
 * 0.5 s, fills the text and colour set, holds for 3 s and then clears. Alerts built from TextoData
 * remember their lines so input-device and language changes can redraw them. CanDisplay shows the
 * element only while an alert is on screen.
 */
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Describes one banner style. Index 0 is used for added, started and updated alerts, 1 for
/// completed and 2 for failed and quit.
/// </summary>
[System.Serializable]
public class MissionCompleteUI
{
    public string name;
    public Sprite backer;
    public Color primaryColor;
    public Color secondaryColor;
}

public class HUD_Missions : HUD_Element
{
    public enum AlertType
    {
        Added,
        Started,
        Updated,
        Completed,
        Failed
    }

    [SerializeField] private TextMeshProUGUI _alertText = null;
    [SerializeField] private TextMeshProUGUI _missionNameText = null;
    [SerializeField] private Image _backer = null;
    [SerializeField] private MissionCompleteUI[] _uiSets = null;
    [SerializeField] private Image[] _primaryAccents = null;
    [SerializeField] private Image[] _secondaryAccents = null;
    [SerializeField] private TextoData _missionStartedTexto = null;
    [SerializeField] private TextoData _missionCompleteTexto = null;
    [SerializeField] private TextoData _missionQuitTexto = null;
    [SerializeField] private TextoData _missionFailedTexto = null;
    [SerializeField] private TextoData _missionAddedTexto = null;
    [SerializeField] private TextoData _missionAddedDescTexto = null;
    [SerializeField] private TextoData _newObjectiveTexto = null;
    [SerializeField] private TextoData _waveTexto = null;
    [SerializeField] private FMODUnity.StudioEventEmitter _newMissionFmodEvent;
    [SerializeField] private FMODUnity.StudioEventEmitter _newMissionStepFmodEvent;
    [SerializeField] private FMODUnity.StudioEventEmitter _missionCompleteFmodEvent;

    private bool _alertActive = false;
    /// <summary>
    /// Holds alert iterators that have not started yet; HUDRoutine runs each one once.
    /// </summary>
    private Queue<IEnumerator> _alertQueue = new Queue<IEnumerator>();
    /// <summary>
    /// The pending "mission added" alert, kept so that at most one of them waits in the queue.
    /// </summary>
    private IEnumerator missionAddedAlert = null;

    private TextoData _mostRecentAlertTexto = null;
    private TextoData _mostRecentMissionNameTexto = null;
    private bool _languageChangeQueued = false;

    void Start()
    {
        _alertActive = false;
        _alertText.text = "";
        _missionNameText.text = "";

        Missions.missionStartEvent.AddListener(MissionStartReceived);
        Missions.missionGiveEvent.AddListener(MissionGiveReceived);
        Missions.missionCompleteEvent.AddListener(MissionCompleteReceived);
        Missions.missionQuitEvent.AddListener(MissionQuitReceived);
        Missions.missionFailEvent.AddListener(MissionFailedReceived);

        Minigames.minigameStartedEvent.AddListener(MinigameStartedReceived);

        PCInput.inputChangedEvent.AddListener(InputChangeReceived);
        Texto.languageUpdatedEvent.AddListener(LanguageUpdateReceived);

        // This first iterator is never enqueued, so the first mission given always queues a fresh
        // one.
        missionAddedAlert = AlertRoutine(_missionAddedTexto, _missionAddedDescTexto, null, AlertType.Added);

        StartCoroutine(HUDRoutine());
    }

    void LanguageUpdateReceived()
    {
        _languageChangeQueued = true;
    }

    void InputChangeReceived()
    {
        if(_alertText != null && _mostRecentAlertTexto != null)
        {
            // The text gets the current input device's sprite asset and its line is reread, so
            // device glyphs in it match the new input.
            _alertText.spriteAsset = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice(true).tmpSpriteAsset;
            _alertText.text = _mostRecentAlertTexto.GetLine();
        }

        if (_missionNameText != null && _mostRecentMissionNameTexto != null)
        {
            _missionNameText.spriteAsset = ScriptableObjectSingleton<ApplicationConfigData>.instance.GetCurrentInputDevice(true).tmpSpriteAsset;
            _missionNameText.text = _mostRecentMissionNameTexto.GetLine();
        }
    }

    void MissionStartReceived(MissionData missionData)
    {
        _newMissionFmodEvent?.Play();
        _alertQueue.Enqueue(AlertRoutine(_missionStartedTexto, missionData.GetMissionName(), missionData, AlertType.Started));
    }

    void MissionCompleteReceived(MissionData missionData)
    {
        _missionCompleteFmodEvent?.Play();
        _alertQueue.Enqueue(AlertRoutine(_missionCompleteTexto, missionData.GetMissionName(), missionData, AlertType.Completed));
    }

    void MissionQuitReceived(MissionData missionData)
    {
        _alertQueue.Enqueue(AlertRoutine(_missionQuitTexto, missionData.GetMissionName(), missionData, AlertType.Failed));
    }

    void MissionFailedReceived(MissionData missionData)
    {
        _alertQueue.Enqueue(AlertRoutine(_missionFailedTexto, missionData.GetMissionName(), missionData, AlertType.Failed));
    }

    void MissionGiveReceived(MissionData missionData)
    {
        // Queue.Contains compares the iterator by reference. While the last added-alert is still
        // queued, further gives add nothing; once it has been dequeued, a new one can be queued.
        if(!_alertQueue.Contains(missionAddedAlert))
        {
            missionAddedAlert = AlertRoutine(_missionAddedTexto, _missionAddedDescTexto, null, AlertType.Added);
            _alertQueue.Enqueue(missionAddedAlert);
        }
    }

    void MissionSetStepReceived(MissionStepData missionStepData)
    {
        // Only the first goal's tooltip is announced, and a step with no goals produces no alert.
        if(missionStepData.goals.Count > 0)
        {
            _newMissionStepFmodEvent?.Play();
            _alertQueue.Enqueue(AlertRoutine(_newObjectiveTexto, Missions.GetGoalTooltipTexto(missionStepData, 0), null, AlertType.Updated));
        }
    }

    void MinigameStartedReceived(Minigame minigame)
    {
        if(minigame is Minigame_HordeMode)
        {
            Minigame_HordeMode hordeMode = minigame as Minigame_HordeMode;
            hordeMode.waveStartedEvent.AddListener(HordeModeWaveStartedReceived);
        }
    }

    void HordeModeWaveStartedReceived(int wave)
    {
        // The concatenation gives a string, so the string overload runs. The wave number is shown
        // one-based against a fixed 10, for example wave 0 shows "1/10".
        _alertQueue.Enqueue(AlertRoutine(_waveTexto + " " + (wave + 1) + "/10", "", null, AlertType.Added));
    }

    IEnumerator HUDRoutine()
    {
        while(true)
        {
            if(_alertQueue.Count > 0)
            {
                // Waiting on the started coroutine keeps alerts from overlapping. The yield of 0
                // below then waits one frame between queue checks.
                yield return StartCoroutine(_alertQueue.Dequeue());
            }

            yield return 0;
        }
    }

    IEnumerator AlertRoutine(TextoData alertText, TextoData missionNameText, MissionData missionData, AlertType alertType)
    {
        // The log check runs a frame after the alert starts, so it sees the mission state at
        // display time and not at enqueue time.
        yield return 0;

        //Check to see if the mission should actually be displayed (ie progress/being given)
        if (missionData != null)
        {
            Missions.MissionLogEntry entry = Missions.GetMissionLogEntry(missionData);
            if (entry != null)
            {
                if (alertType == AlertType.Added)
                {
                    // Added alerts are skipped for missions already in progress or complete, and
                    // started alerts for complete ones. Added alerts are queued with null
                    // missionData, so they are never skipped.
                    if (entry.missionState == Missions.MissionState.InProgress || entry.missionState == Missions.MissionState.Complete)
                        yield break;
                }
                else if (alertType == AlertType.Started && entry.missionState == Missions.MissionState.Complete)
                {
                    yield break;
                }
            }
        }

        yield return new WaitForSeconds(0.5f);
        _mostRecentAlertTexto = alertText;
        _mostRecentMissionNameTexto = missionNameText;

        // The TextoData arguments are converted to strings for the string-based InitializeUI.
        InitializeUI(alertText, missionNameText, missionData, alertType);

        float timer = 0.0f;
        while (timer < 3.0f)
        {
            //This is here to just update the alert texts if the language changes while the UI is displayed
            if(_languageChangeQueued)
            {
                _languageChangeQueued = false;
                // Reassigning the TextoData rereads its line in the new language. A change made
                // while no Texto alert was showing stays queued until the next one clears it here.
                _alertText.text = alertText;
                _missionNameText.text = missionNameText;
            }

            timer += Time.deltaTime;
            yield return 0;
        }
        
        ResetUI();
    }

    IEnumerator AlertRoutine(string alertText, string missionNameText, MissionData missionData, AlertType alertType)
    {
        yield return 0;

        //Check to see if the mission should actually be displayed (ie progress/being given)
        if (missionData != null)
        {
            Missions.MissionLogEntry entry = Missions.GetMissionLogEntry(missionData);
            if (entry != null)
            {
                if (alertType == AlertType.Added)
                {
                    if (entry.missionState == Missions.MissionState.InProgress || entry.missionState == Missions.MissionState.Complete)
                        yield break;
                }
                else if (alertType == AlertType.Started && entry.missionState == Missions.MissionState.Complete)
                {
                    yield break;
                }
            }
        }

        yield return new WaitForSeconds(0.5f);
        // Clearing these keeps an input change from replacing a string alert with an earlier
        // alert's text.
        _mostRecentAlertTexto = null;
        _mostRecentMissionNameTexto = null;

        InitializeUI(alertText, missionNameText, missionData, alertType);

        yield return new WaitForSeconds(3.0f);

        ResetUI();
    }

    void InitializeUI(string alertText, string missionNameText, MissionData missionData, AlertType alertType)
    {
        _alertText.text = alertText;
        _missionNameText.text = missionNameText;
        _alertActive = true;

        // The alert type picks the style: completed uses set 1, failed (which quit alerts also
        // use) set 2, and everything else set 0.
        if(alertType == AlertType.Completed)
        {
            SetUISet(1);
        }
        else if(alertType == AlertType.Failed)
        {
            SetUISet(2);
        }
        else
        {
            SetUISet(0);
        }
    }

    void ResetUI()
    {
        _alertActive = false;
        _alertText.text = "";
        _missionNameText.text = "";
    }

    void SetUISet(int setIndex)
    {
        _backer.sprite = _uiSets[setIndex].backer;

        Color newColor = _uiSets[setIndex].primaryColor;
        foreach(Image accent in _primaryAccents)
        {
            // Each accent keeps its own alpha; only the RGB comes from the set.
            newColor.a = accent.color.a;
            accent.color = newColor;
        }

        newColor = _uiSets[setIndex].secondaryColor;
        foreach (Image accent in _secondaryAccents)
        {
            newColor.a = accent.color.a;
            accent.color = newColor;
        }
    }

    //"Specific" HUD element overrides
    public override bool CanDisplay()
    {
        if (!_alertActive)
            return false;

        return base.CanDisplay();
    }
}
