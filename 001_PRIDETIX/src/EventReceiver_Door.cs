/*
 * Animates a door's transform between its starting pose and an offset open pose, driven by events
 * that name this GameObject as "Door" or by direct calls. Open, Close and ToggleOpen only set a
 * target flag. Update moves a 0 to 1 timer toward that flag each frame and maps the timer through
 * a curve to position and rotation.
 */
using UnityEngine;

public class EventReceiver_Door : GameEventReceiver
{
    [SerializeField] private Transform _doorMover;
    [SerializeField] private Vector3 _movementOffset;
    [SerializeField] private Vector3 _rotationOffset;
    [SerializeField] private AnimationCurve _openCloseCurve;
    [SerializeField] private bool _openAtStart = false;
    /// <summary>
    /// Seconds for the timer to cross from 0 to 1; Update divides deltaTime by this value.
    /// </summary>
    [SerializeField] private float _openCloseLength = 1;

    private Vector3 _startingPosition;
    private Quaternion _startingRotation;

    private bool _open = false;
    private float _timer = 0;

    protected override void ReceiveEvent(PRIDETIX.Common.GameEvents.GameEventInfo gameEventInfo)
    {
        Object doorObject = gameEventInfo.GetObject("Door");

        // Events aimed at other doors are ignored. "Toggle" takes precedence over "Open", and an
        // event with neither flag set closes the door.
        if (doorObject == this.gameObject)
        {
            if (gameEventInfo.GetBool("Toggle"))
            {
                ToggleOpen();
            }
            else if (gameEventInfo.GetBool("Open"))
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

    [ContextMenu("Open")]
    public void Open()
    {
        _open = true;
    }

    [ContextMenu("Close")]
    public void Close()
    {
        _open = false;
    }

    protected override void Awake()
    {
        base.Awake();

        // Captures the closed pose once; the open pose is always computed relative to it, so it
        // must be set before Update runs.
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
            // Example: with a length of 2 at 60 fps, each frame adds about 0.0083, reaching 1
            // after 2 seconds of scaled time; MoveTowards never steps past its target.
            _timer = Mathf.MoveTowards(_timer, 1, Time.deltaTime / _openCloseLength);
        }
        else
        {
            _timer = Mathf.MoveTowards(_timer, 0, Time.deltaTime / _openCloseLength);
        }

        // Unclamped interpolation lets curve values outside 0 to 1 carry the door past the open or
        // closed pose.
        _doorMover.localPosition = Vector3.LerpUnclamped(_startingPosition, _startingPosition + _movementOffset, _openCloseCurve.Evaluate(_timer));
        _doorMover.localRotation = Quaternion.SlerpUnclamped(_startingRotation, _startingRotation * Quaternion.Euler(_rotationOffset), _openCloseCurve.Evaluate(_timer));
    }
}
