/*
 * Shows a minutes:seconds readout of a Mission_Timer received through a game event, and hides
 * itself when the event turns it off.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using TMPro;

public class HUD_MissionTimer : HUD_Element
{
    [SerializeField] private GameEventData _missionTimerEvent = null;
    [SerializeField] private TextMeshProUGUI _timerText = null;

    private Mission_Timer _missionTimer = null;
    private bool _timerEnabled = false;

    void Start()
    {
        GameEventManager.AddListener(_missionTimerEvent, MissionTimerReceived);
        _timerText.text = "";
        _timerEnabled = false;
    }

    protected override void Update()
    {
        base.Update();

        // When the timer component is gone, the text is cleared once and the element is hidden.
        if(_missionTimer == null)
        {
            if (_timerEnabled)
            {
                _timerEnabled = false;
                _timerText.text = "";
            }
        }
        else
        {
            // For example, 125.4 s rounds to 125 and is shown as "2:05". Seconds are padded to two
            // digits; minutes are not.
            int time = Mathf.RoundToInt(_missionTimer.currentTime);
            int seconds = time % 60;
            _timerText.text = string.Format("{0}:{1}", time / 60, seconds.ToString("00"));
        }
    }

    void MissionTimerReceived(GameEventInfo gameEventInfo)
    {
        if(gameEventInfo.GetBool("Enable"))
        {
            // The event's TimerObject is cast to GameObject and must carry a Mission_Timer.
            GameObject timerObject = (GameObject)gameEventInfo.GetObject("TimerObject");
            _missionTimer = timerObject.GetComponent<Mission_Timer>();
            _timerEnabled = true;
        }
        else
        {
            // The disable branch keeps _missionTimer, so Update keeps rewriting the text while
            // CanDisplay hides the element.
            _timerText.text = "";
            _timerEnabled = false;
        }
    }

    public override bool CanDisplay()
    {
        if (!_timerEnabled)
            return false;

        return base.CanDisplay();
    }
}
