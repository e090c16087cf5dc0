/*
 * Defines a mission step as a ScriptableObject asset holding goals, a step prefab and triggers run
 * when the step begins, plus the MonoBehaviour that watches a step at runtime.
 * MissionStepInstance.Initialize must run before its first Update, because Update reads the step
 * data it stores. Each frame it polls the first goal's custom value and calls Missions.UpdateStep
 * only when that value changes, so progress listeners are not notified every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Texto;

[CreateAssetMenu(fileName = "MissionStep", menuName = "PRIDETIX/Mission Step", order = 0)]
public class MissionStepData : ScriptableObject
{
    /// <summary>
    /// One objective; it counts as complete in Missions.IsGoalComplete once the custom value named
    /// by customValueID reaches valueNeeded.
    /// </summary>
    [System.Serializable]
    public class MissionGoal
    {
        public string description;
        public TextoData descriptionTexto;
        public string uiTooltip;
        public TextoData uiTooltipTexto;
        public string customValueID;
        public int valueNeeded;

        public TextoData GetDescription()
		{
            return descriptionTexto;
		}

        public TextoData GetUITooltip()
		{
            return uiTooltipTexto;
		}
    }

    /// <summary>
    /// Context-menu shortcut that works only in play mode; otherwise it just logs.
    /// </summary>
    [ContextMenu("Set Step")]
    private void Debug_SetStep()
    {
        if (Application.isPlaying)
        {
            Missions.SetMissionStep(this);
        }
        else
        {
            Logster.Log("Editor", "Only use this in playmode!");
        }
    }

	public List<MissionGoal> goals;
    public GameObject missionStepPrefab;

    public List<GameEventTrigger> triggersOnBeginStep;
}

public class MissionStepInstance : MonoBehaviour
{
    public MissionStepData missionStepData { get; private set; }
    public MissionData parentMissionData { get; private set; }

    private int _previousGoalValue;

    public void Initialize(MissionStepData newMissionStepData, MissionData newParentMissionData)
	{
        missionStepData = newMissionStepData;
        parentMissionData = newParentMissionData;
        // Starting at -1 makes the first polled value, such as 0, differ and raise an initial
        // UpdateStep.
        _previousGoalValue = -1;
        GameEventManager.Execute(missionStepData.triggersOnBeginStep);
    }

    private void Update()
    {
        // Only goal 0 is watched, so a step with no goals or no customValueID never raises step
        // updates.
        if (missionStepData.goals.Count > 0 && !string.IsNullOrEmpty(missionStepData.goals[0].customValueID))
        {
            int newGoalValue = CustomValues.GetCustomValue(missionStepData.goals[0].customValueID);
            if (_previousGoalValue != newGoalValue)
            {
                Missions.UpdateStep(missionStepData);
            }
            _previousGoalValue = newGoalValue;
        } else
        {
            _previousGoalValue = 0;
        }
    }
}
