/*
 * Models an object smashed in stages. BeginSmashing moves it to Smashing, CancelSmashing returns
 * it to Idle, and SMASH ends in Smashed. Each change is broadcast through smashChangeStateEvent to
 * listeners such as SmashableGameEvents and SmashableTextureSwap. It also exposes button prompt,
 * camera and player positions and an extra camera hold time for the code running the sequence.
 * When _save is on, the smashed state is written to a custom value keyed by _uniqueID and read
 * back on Start.
 */
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class Smashable : MonoBehaviour
{
    [SerializeField]
    private GameObject _smashableObject;

    public Vector3 startButtonPromptPosition { get { return _startButtonPromptPosition.position; } }
    [SerializeField]
    private Transform _startButtonPromptPosition;

    public Vector3 smashButtonPromptPosition { get { return _smashButtonPromptPosition.position; } }
    [SerializeField]
    private Transform _smashButtonPromptPosition;

    public Transform cameraPosition { get { return _cameraPosition; } }
    [SerializeField]
    private Transform _cameraPosition;

    public Transform playerPosition { get { return _playerPosition; } }
    [SerializeField]
    private Transform _playerPosition;

    [SerializeField]
    private ParticleSystem _smashParticles;

    public enum SmashableState
    {
        Idle,
        Smashing,
        Smashed
    }

    public class SmashableStateEvent : SecureEvent<SmashableState>
    {
    }
    public SmashableStateEvent smashChangeStateEvent { get; private set; } = new SmashableStateEvent();
    public SmashableState currentState { get; private set; }

    public float extraCameraHoldTime { get { return _extraCameraHoldTime; } }
    [SerializeField]
    private float _extraCameraHoldTime;

    [SerializeField]
    private bool _save;
    [SerializeField]
    private string _uniqueID;

    private void Start()
    {
        if (_save)
        {
            // A stored 1 sets Smashed directly, without invoking the state event.
            if (CustomValues.GetCustomValue("Smashables." + _uniqueID) == 1)
            {
                currentState = SmashableState.Smashed;
            }
        }
    }

    public void BeginSmashing()
    {
        currentState = SmashableState.Smashing;
        smashChangeStateEvent.Invoke(currentState);
    }

    public void CancelSmashing()
    {
        currentState = SmashableState.Idle;
        smashChangeStateEvent.Invoke(currentState);
    }

    public void SMASH()
    {
        // The guard makes repeat calls do nothing: a second SMASH neither rewrites the saved value
        // nor replays the event, particles or deactivation.
        if (currentState != SmashableState.Smashed)
        {
            if (_save)
            {
                CustomValues.SetCustomValue("Smashables." + _uniqueID, 1);
            }

            currentState = SmashableState.Smashed;
            smashChangeStateEvent.Invoke(currentState);
            _smashParticles.Play();
            _smashableObject.SetActive(false);
        }
    }

    private void OnDrawGizmos()
    {
        // Editor gizmos draw the player spot as a circle with a facing arrow, and the camera's
        // facing as a three-unit arrow.
        if (_playerPosition != null)
        {
            DebugExtension.DrawCircle(_playerPosition.position, Color.white, 1f);
            DebugExtension.DrawArrow(_playerPosition.position, _playerPosition.forward, Color.white);
        }

        if (_cameraPosition != null)
        {
            DebugExtension.DrawArrow(_cameraPosition.position, _cameraPosition.forward * 3, Color.white);
        }
    }
}
