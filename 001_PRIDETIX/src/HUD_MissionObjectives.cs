/*
 * Lists the goals of the current step of the in-progress, non-passive mission, with one pre-placed
 * slot per goal. Each frame Update finds that mission, writes the goal tooltips, toggles the
 * completion checks, hides unused slots, and starts an entry animation for any slot whose goal
 * changed. The box shows only while such a step exists and no conversation is running. Initialize
 * must run before Update, because it sizes the goal cache and records the base fonts that
 * UpdateFont reapplies when the language changes.
 */
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUD_MissionObjectives : HUD_Element
{
    /// <summary>
    /// The three lists are parallel by index: slot i uses _objectiveObjects[i], _checkObjects[i]
    /// and _objectiveTexts[i]. Each needs at least as many entries as the largest goal count, or
    /// indexing throws.
    /// </summary>
    [SerializeField] private List<GameObject> _objectiveObjects = null;
    [SerializeField] private List<GameObject> _checkObjects = null;
    [SerializeField] private List<TextMeshProUGUI> _objectiveTexts = null;
    [SerializeField] private CanvasGroup _headerCG = null;
    [SerializeField] private CanvasGroup _headerNewCG = null;

    private List<TMP_FontAsset> _baseFonts = new List<TMP_FontAsset>();
    private List<Material> _baseMaterials = new List<Material>();
    private List<MissionStepData.MissionGoal> _currentGoals = null;
    private bool _missionBoxActive = false;
    private bool _disableMissionBox = false;

    public override void Initialize(HUD newParentHud)
    {
        base.Initialize(newParentHud);

        //Store base fonts
        foreach (TextMeshProUGUI objective in _objectiveTexts)
        {
            _baseFonts.Add(objective.font);
            _baseMaterials.Add(objective.fontSharedMaterial);
        }

        //Set up current goals
        _currentGoals = new List<MissionStepData.MissionGoal>(new MissionStepData.MissionGoal[_objectiveObjects.Count]);

        Texto.languageUpdatedEvent.AddListener(UpdateFont);
        UpdateFont();

        _headerCG.alpha = 1.0f;
        _headerNewCG.alpha = 0.0f;
    }

    public override void AssignActorBehaviours()
    {
        base.AssignActorBehaviours();
        // Starting a conversation hides the box through CanDisplay, and stopping one allows it
        // again. If the actor has no conversation behaviour, no listeners are added.
        _currentActor.GetBehaviour<Actor_Conversation>()?.startConversationEvent.AddListener((Conversation c) => { _disableMissionBox = true; });
        _currentActor.GetBehaviour<Actor_Conversation>()?.stopConversationEvent.AddListener((Conversation c) => { _disableMissionBox = false; });
    }

    void UpdateFont()
    {
        for (int i = 0; i < _objectiveTexts.Count; i++)
        {
            TextoAutoAssigner.AssignFont(_objectiveTexts[i], _baseFonts[i], _baseMaterials[i]);
            // Right-to-left layout is turned on only for Arabic.
            _objectiveTexts[i].isRightToLeftText = (Texto.currentLanguage == TextoLanguage.Arabic);
        }
    }

    protected override void Update()
    {
        base.Update();

        //Basically, if there's any mission actively running right now, show its objectives/steps.
        bool hasSteps = false;
        if(Missions.InMission() && !Cutscenes.inCutscene)
        {
            // Only the first matching log entry is used, so at most one mission's objectives
            // appear.
            Missions.MissionLogEntry log = Missions.missionLog.Find(x => x.missionState == Missions.MissionState.InProgress && x.missionData.missionType != MissionData.MissionType.Passive);
            if (log != null && log.missionInstance != null && log.missionInstance.currentStep.goals.Count > 0)
            {
                hasSteps = true;
                _missionBoxActive = true;

                //Set objective text
                for (int i = 0; i < log.missionInstance.currentStep.goals.Count; i++)
                {
                    // The tooltip is rewritten every frame, so goal progress shown in it stays
                    // current.
                    _objectiveTexts[i].text = Missions.GetGoalTooltip(log.missionInstance.currentStep, i);

                    //If the goal is new, animate it
                    if(_currentGoals[i] != log.missionInstance.currentStep.goals[i])
                    {
                        _currentGoals[i] = log.missionInstance.currentStep.goals[i];
                        StartCoroutine(EnableText(_objectiveObjects[i]));
                    }

                    //Set active for completion check
                    if(!string.IsNullOrEmpty(log.missionInstance.currentStep.goals[i].customValueID) && Missions.IsGoalComplete(log.missionInstance.currentStep, i))
                    {
                        _checkObjects[i].SetActive(true);
                    }
                    else
                    {
                        _checkObjects[i].SetActive(false);
                    }
                }

                //Set remaining objectives inactive
                for (int i = log.missionInstance.currentStep.goals.Count; i < _objectiveObjects.Count; i++)
                {
                    _objectiveObjects[i].SetActive(false);
                }
            }
        }

        if(!hasSteps)
        {
            // Without a step the box is hidden through CanDisplay, but its texts and goal cache
            // are left as they were.
            _missionBoxActive = false;
        }
    }

    IEnumerator EnableText(GameObject objective)
    {
        // The slot stays hidden for 3 s. It then reappears while the header crossfades to the
        // "new" banner over 2 s.
        objective.SetActive(false);

        yield return new WaitForSeconds(3.0f);
        objective.SetActive(true);
        _headerNewCG.gameObject.SetActive(true);

        //Animate title banner
        StartCoroutine(UIAnimations.Fade(_headerCG, ScriptableObjectSingleton<AnimationCurves>.instance.ease, 1.0f, 0.0f, 2.0f));
        StartCoroutine(UIAnimations.Fade(_headerNewCG, ScriptableObjectSingleton<AnimationCurves>.instance.ease, 0.0f, 1.0f, 2.0f));

        //Animate new objective text
        StartCoroutine(UIAnimations.MoveFadeScale(objective.GetComponent<CanvasGroup>(), objective.transform as RectTransform, ScriptableObjectSingleton<AnimationCurves>.instance.easeOut, 0.0f, 1.0f, Vector3.zero, Vector3.one * 3.0f, Vector3.one, 2.0f));

        float timer = 0.0f;
        while (timer < 3.0f)
        {
            // The layout of the first slot's parent is rebuilt every frame for 3 s, so the layout
            // follows the scaling text. The banner then fades back.
            LayoutRebuilder.MarkLayoutForRebuild(_objectiveObjects[0].transform.parent as RectTransform);
            timer += Time.deltaTime;
            yield return null;
        }

        //Animate title banner
        StartCoroutine(UIAnimations.Fade(_headerCG, ScriptableObjectSingleton<AnimationCurves>.instance.ease, 0.0f, 1.0f, 2.0f));
        StartCoroutine(UIAnimations.Fade(_headerNewCG, ScriptableObjectSingleton<AnimationCurves>.instance.ease, 1.0f, 0.0f, 2.0f));

        yield break;
    }

    public override bool CanDisplay()
    {
        if(!_missionBoxActive)
        {
            return false;
        }

        if(_disableMissionBox)
        {
            return false;
        }

        return base.CanDisplay();
    }
}
