using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

/// <summary>
/// Counts a mission's time down to zero, then fails the mission it sits under and runs the time-up
/// events once. While enabled it has the timer event show it on the HUD ("Enable" true with this
/// object as "TimerObject").
/// </summary>
public class Mission_Timer : MonoBehaviour
{
    [SerializeField] private float _time = 60f;
    [SerializeField] private GameEventData _missionTimerEvent;
    [SerializeField] private List<GameEventTrigger> _timeUpEvents;

    public float currentTime { get; private set; }
    public bool timeUp { get; private set; }

    private void Awake()
    {
        currentTime = _time;
    }

    private void OnEnable()
    {
        SendTimerEvent(true);
    }

    private void OnDisable()
    {
        SendTimerEvent(false);
    }

    private void Update()
    {
        if (timeUp) return;

        currentTime = Mathf.Max(0f, currentTime - Time.deltaTime);
        if (currentTime <= 0f)
        {
            timeUp = true;
            MissionInstance missionInstance = GetComponentInParent<MissionInstance>();
            if (missionInstance != null) Missions.FailMission(missionInstance.missionData);
            GameEventManager.Execute(_timeUpEvents);
        }
    }

    private void SendTimerEvent(bool enable)
    {
        if (_missionTimerEvent == null) return;

        GameEventTrigger trigger = new GameEventTrigger { gameEventData = _missionTimerEvent };
        trigger.bools.Add(new GameEventTrigger.BoolIDPair { id = "Enable", value = enable });
        trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = "TimerObject", value = gameObject });
        trigger.Trigger(true);
    }
}
