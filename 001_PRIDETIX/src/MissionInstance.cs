/*
 * Runtime holder for an active mission and the single step currently being played. Each step is
 * spawned from its prefab as a child of this object.
 */
using UnityEngine;

public class MissionInstance : MonoBehaviour
{
    public MissionData missionData { get; private set; }
    public MissionStepData currentStep { get; private set; }
    private MissionStepInstance _currentStepInstance;
    
    public void Initialize(MissionData newMissionData)
    {
        this.missionData = newMissionData;
    }

    /// <summary>
    /// Initialize must run first, because missionData is passed on to every step instance.
    /// </summary>
    public void SetCurrentStep(MissionStepData newStep)
    {
        if (_currentStepInstance != null)
        {
            Destroy(_currentStepInstance.gameObject);
        }

        currentStep = newStep;
        // The step prefab must carry a MissionStepInstance component, or the Initialize call below
        // fails.
        _currentStepInstance = Instantiate(newStep.missionStepPrefab, transform).GetComponent<MissionStepInstance>();
        _currentStepInstance.Initialize(newStep, missionData);
    }
    
    private void OnDestroy()
    {
        if (_currentStepInstance != null)
        {
            Destroy(_currentStepInstance.gameObject);
        }
    }
}
