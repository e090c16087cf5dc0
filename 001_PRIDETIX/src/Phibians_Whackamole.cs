/*
 * Holds three whack-a-mole pieces: an eased scaler, a mole moved by timers through Waiting,
 * Sinking, Hiding and Rising, and a component that plays FMOD one-shots on the mole's state
 * changes. The mole leaves Waiting only while something is inside its trigger. It then sinks by
 * the offset, hides, jumps to a random spawn point and rises again. The mole raises its state
 * event only when it switches to Sinking, and to Rising after a hide.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using XboxCtrlrInput;

public class ScaleObject : MonoBehaviour {

	#region Variables

	[SerializeField] private Vector3 _targetScale;
	[SerializeField] private float _scaleDuration;
	[SerializeField] private AnimationCurve _scaleCurve;
	[SerializeField] private bool _scaleOnStart = true;

	private Vector3 _startScale;
	private float _timer;
	private bool _isScaling;

	#endregion Variables

	#region UnityMethods

	private void Start () {
		// Scaling starts from whatever local scale the object has at Start.
		_startScale = transform.localScale;
		if (_scaleOnStart)
		{
			_isScaling = true;
		}
	}

	private void Update () {
		// The update that crosses 0.99 is still applied, then scaling stops. _timer is never
		// reset, so StartScaling after a finished run does nothing more.
		if (_isScaling && _timer < 0.99f)
		{
			// Advancing by deltaTime/_scaleDuration reaches 1 in _scaleDuration seconds.
			_timer = Mathf.MoveTowards(_timer, 1, Time.deltaTime/_scaleDuration);
			transform.localScale = Vector3.Lerp(_startScale, _targetScale, _scaleCurve.Evaluate(_timer));
		}
	}

	#endregion UnityMethods

	#region Methods

	public void StartScaling () {
		_isScaling = true;
	}

	#endregion Methods
}

public class Whackamole_Sound : MonoBehaviour {

	#region Variables

	[SerializeField] private Whackamole_Trigger _whackamole;
	[SerializeField] private Transform _object;
	[FMODUnity.EventRef] [SerializeField] private string _sinkingEvent;
	[FMODUnity.EventRef][SerializeField] private string _risingEvent;

	#endregion Variables

	#region UnityMethods

	/// <summary>
	/// The listener is added on enable and removed on disable, so toggling the component does not
	/// stack subscriptions.
	/// </summary>
	private void OnEnable () {
		if (_whackamole != null)
		{
			_whackamole.changeWhackamoleStateEvent.AddListener(StateChangeReceived);
		}
	}

	#endregion UnityMethods

	#region Methods

	private void StateChangeReceived (Whackamole_Trigger.MoleState moleState) {
		if (moleState == Whackamole_Trigger.MoleState.Sinking)
		{
			PlayFMODEventOneShot(_sinkingEvent);
		}
		else if (moleState == Whackamole_Trigger.MoleState.Rising)
		{
			PlayFMODEventOneShot(_risingEvent);
		}
	}

	protected void PlayFMODEventOneShot (string eventPath) {
		// An empty event path is skipped, so an unassigned slot plays nothing; the sound plays at
		// _object's position.
		if (!string.IsNullOrEmpty(eventPath))
		{
			FMODUnity.RuntimeManager.PlayOneShot(eventPath, _object.position);
		}
	}

	private void OnDisable () {
		if (_whackamole != null)
		{
			// Removes only this component's listener from the mole's event.
			_whackamole.changeWhackamoleStateEvent.RemoveListener(StateChangeReceived);
		}
	}

	#endregion Methods
}

public class Whackamole_Trigger : MonoBehaviour {

	#region Variables

	[SerializeField] private Transform _objectMover;
	[SerializeField] private List<Transform> _spawnPositions;
	[SerializeField] private Vector3 _movementOffset;
	[SerializeField] private float _waitDuration;
	[SerializeField] private float _hideDuration;
	[SerializeField] private float _motionDuration;
	[SerializeField] private AnimationCurve _motionCurve;
	[SerializeField] private TriggerObject _trigger;

	private MoleState _currentState;
	private Vector3 _currentPosition;
	private int _currentIndex;
	/// <summary>
	/// _waitTimer counts down seconds for the current state, and _timer is the 0 to 1 progress of
	/// the sink and rise motion.
	/// </summary>
	private float _waitTimer;
	private float _timer;
	private bool _isActive;

	#endregion Variables

	#region UnityMethods

	private void Start () {
		_trigger.triggerEvent.AddListener(OnTriggerObjectEnter);
		_trigger.triggerExitEvent.AddListener(OnTriggerObjectExit);

		// At Start the mole is placed sunk at a random spawn point and starts rising without
		// raising the state event.
		MoveToRandomNewPosition();
		_currentState = MoleState.Rising;
		_waitTimer = _motionDuration;
		_timer = 0;
	}

	private void Update () {
		// The countdown runs in every state, including Waiting with nothing inside the trigger. An
		// expired wait therefore makes the mole sink as soon as something enters.
		_waitTimer = Mathf.MoveTowards(_waitTimer, 0, Time.deltaTime);
		if (_currentState == MoleState.Waiting && _isActive)
		{
			if (_waitTimer <= 0)
			{
				_currentState = MoleState.Sinking;
				changeWhackamoleStateEvent.Invoke(_currentState);
				_waitTimer = _motionDuration;
				_timer = 0;
			}
		}
		else if (_currentState == MoleState.Sinking)
		{
			// Motion progress and the state countdown both use _motionDuration, so the sink
			// completes about when the state ends. Example: a 0.5 s duration advances _timer by 2
			// per second.
			_timer = Mathf.MoveTowards(_timer, 1, Time.deltaTime / _motionDuration);
			_objectMover.localPosition = Vector3.Lerp(_currentPosition, _currentPosition + _movementOffset, _motionCurve.Evaluate(_timer));

			if (_waitTimer <= 0)
			{
				_currentState = MoleState.Hiding;
				// The mole stays hidden for _hideDuration before it moves to a new spot.
				_waitTimer = _hideDuration;
			}
		}
		else if (_currentState == MoleState.Hiding)
		{
			if (_waitTimer <= 0)
			{
				MoveToRandomNewPosition();
				_currentState = MoleState.Rising;
				changeWhackamoleStateEvent.Invoke(_currentState);
				_waitTimer = _motionDuration;
				_timer = 0;
			}
		}
		else if (_currentState == MoleState.Rising)
		{
			_timer = Mathf.MoveTowards(_timer, 1, Time.deltaTime / _motionDuration);
			_objectMover.localPosition = Vector3.Lerp(_currentPosition + _movementOffset, _currentPosition, _motionCurve.Evaluate(_timer));

			if (_waitTimer <= 0)
			{
				_currentState = MoleState.Waiting;
				// The wait varies by ±10%: a 2 s duration gives 1.8 to 2.2 s.
				_waitTimer = _waitDuration * Random.Range(0.9f, 1.1f);
				_timer = 0;
			}
		}
	}

	#endregion UnityMethods

	#region Methods

	private void MoveToRandomNewPosition () {
		// The integer Random.Range excludes its maximum, so any spawn point, including the current
		// one, can be picked; the list must not be empty.
		_currentIndex = Random.Range(0, _spawnPositions.Count);
		_currentPosition = _spawnPositions[_currentIndex].localPosition;
		// The offset is applied here so the mole starts at its sunk position and rises from there.
		_objectMover.localPosition = _currentPosition + _movementOffset;
	}

	private void OnTriggerObjectEnter (TriggerObject triggerObject) {
		// Enter and exit only set a flag, so with several objects inside, the first exit clears
		// it.
		_isActive = true;
	}

	private void OnTriggerObjectExit (TriggerObject triggerObject) {
		_isActive = false;
	}

	#endregion Methods

	#region Events

	/// <summary>
	/// The private setter keeps one event instance for the component's lifetime, so stored
	/// listeners are not lost.
	/// </summary>
	public WhackamoleStateEvent changeWhackamoleStateEvent { get; private set; } = new WhackamoleStateEvent();

	public class WhackamoleStateEvent : PRIDETIX.Common.Utility.SecureEvent<MoleState> { }

	#endregion Events

	public enum MoleState
	{
		Waiting,
		Sinking,
		Hiding,
		Rising
	}
}
