/*
 * Every 3 seconds, until it has fired once, checks that _cosMission has no log entry yet and every
 * prerequisite mission has an entry in the Complete state; if so it runs the completion triggers.
 * An empty prerequisite list passes.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;

public class CircleOfStonesChecker : MonoBehaviour
{

    [SerializeField] private MissionData _cosMission;
    [SerializeField] private List<MissionData> _prerequesiteMissions;
    [SerializeField] private List<GameEventTrigger> _triggersOnComplete;

    private float _checkTimer = 0;
    private bool _triggered = false;

    private void Update()
    {
        if (!_triggered)
        {
            if (_checkTimer < 3f)
            {
                _checkTimer += Time.deltaTime;
                return;
            }

            if (Missions.GetMissionLogEntry(_cosMission) == null)
            {
                bool shouldTrigger = true;
                foreach (MissionData md in _prerequesiteMissions)
                {
                    if (Missions.GetMissionLogEntry(md) == null)
                    {
                        shouldTrigger = false;
                        break;
                    }
                    else if (Missions.GetMissionLogEntry(md).missionState != Missions.MissionState.Complete)
                    {
                        shouldTrigger = false;
                        break;
                    }
                }

                if (shouldTrigger)
                {
                    _triggered = true;
                    GameEventManager.Execute(_triggersOnComplete);
                }
            }
            // Subtracting 3 instead of zeroing keeps any overshoot, so checks stay on a 3-second
            // rhythm.
            _checkTimer -= 3f;
        }
    }
}
