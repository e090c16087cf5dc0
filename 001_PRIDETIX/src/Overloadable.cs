/*
 * Models an interactable with three states (Idle, Overloading, Overloaded) that other components
 * watch through overloadStateEvent. BeginOverloading and CancelOverloading switch the state to
 * Overloading and Idle. Overload moves to Overloaded once and, when _save is set, stores it in
 * CustomValues under "Overloadables." plus _uniqueID. On the next load, Start reads that value
 * back. Update keeps the ambient particles playing in every state except Overloaded.
 */
using UnityEngine;

public class Overloadable : MonoBehaviour
{
    public enum OverloadableState
    {
        Idle = 0,
        Overloading,
        Overloaded
    }

    public Vector3 startButtonPromptPosition{ get { return _startButtonPromptPosition.position; } }
    public Vector3 overchargeButtonPromptPosition { get { return _overchargeButtonPromptPosition.position; } }
    public Transform cameraPosition { get { return _cameraPosition; } }
    public Transform playerPosition { get { return _playerPosition; } }

    public OverloadableState currentState { get; private set; } = OverloadableState.Idle;

    [SerializeField] private Transform _playerPosition = default;
    [SerializeField] private Transform _startButtonPromptPosition = default;
    [SerializeField] private Transform _overchargeButtonPromptPosition = default;
    [SerializeField] private Transform _cameraPosition = default;
    [SerializeField] private ParticleSystem _ambientParticles = default;
    [SerializeField] private ParticleSystem _overloadParticles = default;
    [SerializeField] private bool _save = default;
    /// <summary>
    /// This ID is the saved key's suffix, so two objects with the same ID share one saved state.
    /// </summary>
    [SerializeField] private string _uniqueID = default;

    public class OverloadableStateEvent : PRIDETIX.Common.Utility.SecureEvent<OverloadableState> { }
    public OverloadableStateEvent overloadStateEvent { get; private set; } = new OverloadableStateEvent();

    private void Start()
    {
        // The saved state is applied directly, without invoking overloadStateEvent, so listeners
        // get no notification on load.
        if(_save && CustomValues.GetCustomValue("Overloadables." + _uniqueID) == 1)
        {
            currentState = OverloadableState.Overloaded;
        }
    }

    private void Update()
    {
        // This is polled every frame rather than driven by the event, so it also picks up the
        // state restored in Start.
        if(_ambientParticles != null)
        {
            if(currentState == OverloadableState.Idle || currentState == OverloadableState.Overloading)
            {
                if(_ambientParticles.isPlaying == false)
                {
                    _ambientParticles.Play();
                }
            }
            else
            {
                if(_ambientParticles.isPlaying == true)
                {
                    _ambientParticles.Stop();
                }
            }
        }
    }

    /// <summary>
    /// There is no state check, so this also moves an Overloaded object back to Overloading.
    /// </summary>
    public void BeginOverloading()
    {
        currentState = OverloadableState.Overloading;
        overloadStateEvent.Invoke(currentState);
    }

    public void CancelOverloading()
    {
        currentState = OverloadableState.Idle;
        overloadStateEvent.Invoke(currentState);
    }

    public void Overload()
    {
        // Repeated calls after the first do nothing: no second save, event or particle burst.
        if(currentState != OverloadableState.Overloaded)
        {
            // Saving happens before the state change and event, so the stored value is already set
            // when listeners run.
            if(_save)
            {
                CustomValues.SetCustomValue("Overloadables." + _uniqueID, 1);
            }
            currentState = OverloadableState.Overloaded;
            overloadStateEvent.Invoke(currentState);
            _overloadParticles.Play();
        }
    }

    private void OnDrawGizmos()
    {
        if(_playerPosition != null)
        {
            PRIDETIX.Common.Utility.DebugExtension.DrawCircle(_playerPosition.position, Color.white, 1);
            PRIDETIX.Common.Utility.DebugExtension.DrawArrow(_playerPosition.position, _playerPosition.forward, Color.white);
        }
        if(_cameraPosition != null)
        {
            PRIDETIX.Common.Utility.DebugExtension.DrawArrow(_cameraPosition.position, _cameraPosition.forward * 3, Color.white);
        }
    }
}
