/*
 * After a 5-second warm-up, polls the mission log every frame, starting the two assigned missions
 * once they have been given and, while the tutorial lasts, selecting the first incomplete mission
 * whenever nothing is selected.
 */
using UnityEngine;

public class TutorialMissionEnforcer : MonoBehaviour
{
    [SerializeField] private MissionData _tutorialMission;
    [SerializeField] private MissionData _tooManyDecibelsMission;

    private float _testTimer;

    private void Update()
    {
        if (_testTimer < 5.0f)
        {
            _testTimer += Time.deltaTime;
            return;
        }

        // Only missions already in the log are started here.
        Missions.MissionLogEntry logEntry = Missions.missionLog.Find(x => x.missionData == _tutorialMission);
        if (logEntry != null && logEntry.missionState == Missions.MissionState.NotStarted)
        {
            Missions.StartMission(_tutorialMission);
        }

        Missions.MissionLogEntry logEntry2 = Missions.missionLog.Find(x => x.missionData == _tooManyDecibelsMission);
        if (logEntry2 != null && logEntry2.missionState == Missions.MissionState.NotStarted)
        {
            Missions.StartMission(_tooManyDecibelsMission);
        }

        if (InTutorial() && Missions.selectedMission == null)
        {
            foreach (Missions.MissionLogEntry entry in Missions.missionLog)
            {
                if (entry.missionState != Missions.MissionState.Complete)
                {
                    Missions.SetSelectedMission(entry.missionData);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The tutorial counts as active until the custom value reads exactly 1.
    /// </summary>
    private static bool InTutorial()
    {
        if (CustomValues.GetCustomValue("AssistingGrandpa.Complete") == 1) return false;
        return true;
    }
}
