/*
 * Every frame, shows _object only while this mission's log entry is in state _state. In every
 * other case it hides the object, including when the mission is not in the log yet.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class MissionPresentObject : MonoBehaviour
{
    [SerializeField] private GameObject _object;
    [SerializeField] private MissionData _missionData;
    [SerializeField] private Missions.MissionState _state;
    private Missions.MissionLogEntry _logEntry;

    private void Update()
    {
        // The log is searched again each frame, and the first entry for this mission is used.
        _logEntry = Missions.missionLog.Find(x => x.missionData == _missionData);
        if (_logEntry != null)
        {
            if (_logEntry.missionState == _state)
            {
                _object.SetActive(true);
                return;
            }
        }

        _object.SetActive(false);
    }
}
