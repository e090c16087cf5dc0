/*
 * Animates a door between its starting pose and an offset open pose, selected by events whose
 * "DoorID" string equals _doorID. Events and method calls only set the target flag. Update eases a
 * 0 to 1 timer toward that flag and applies it through a curve.
 */
using UnityEngine;

public class EventReceiver_OpenDoorByID : GameEventReceiver
{
    [SerializeField] private Transform _doorMover;
    [SerializeField] private Vector3 _movementOffset;
    [SerializeField] private Vector3 _rotationOffset;
    [SerializeField] private AnimationCurve _openCloseCurve;
    [SerializeField] private bool _openAtStart = false;
    [SerializeField] private float _openCloseLength = 1;

    [SerializeField] private string _doorID;

    private Vector3 _startingPosition;
    private Quaternion _startingRotation;
    private bool _open = false;
    private float _timer = 0;

    protected override void ReceiveEvent(PRIDETIX.Common.GameEvents.GameEventInfo gameEventInfo)
    {
        // A matching event with "Open" false closes the door; events cannot toggle this door.
        string ID = (string)gameEventInfo.GetString("DoorID");

        if (ID == _doorID)
        {
            if (gameEventInfo.GetBool("Open"))
            {
                Open();
            }
            else
            {
                Close();
            }
        }
    }

    public void ToggleOpen()
    {
        _open = !_open;
    }

    public void Open()
    {
        _open = true;
    }
    
    public void Close()
    {
        _open = false;
    }

    protected override void Awake()
    {
        base.Awake();

        _startingPosition = _doorMover.transform.localPosition;
        _startingRotation = _doorMover.transform.localRotation;

        if (_openAtStart)
        {
            Open();
        }
    }

    private void Update()
    {
        if (_open)
        {
            // Example: with _openCloseLength at 0.5, the timer moves 2 units per second, so a full
            // open takes half a second of scaled time.
            _timer = Mathf.MoveTowards(_timer, 1, Time.deltaTime / _openCloseLength);
        }
        else
        {
            _timer = Mathf.MoveTowards(_timer, 0, Time.deltaTime / _openCloseLength);
        }

        // Clamped Lerp and Slerp keep the door between the two poses even when the curve returns
        // values outside 0 to 1.
        _doorMover.localPosition = Vector3.Lerp(_startingPosition, _startingPosition + _movementOffset, _openCloseCurve.Evaluate(_timer));
        _doorMover.localRotation = Quaternion.Slerp(_startingRotation, _startingRotation * Quaternion.Euler(_rotationOffset), _openCloseCurve.Evaluate(_timer));
    }
}
