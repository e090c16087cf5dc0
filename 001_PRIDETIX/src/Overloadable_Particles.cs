/*
 * Keeps particle objects in step with the sibling Overloadable's state. Update polls currentState
 * so that the overloading object is active only while Overloading and the ambient object only
 * while Idle, leaving both off once Overloaded. The one-shot burst is played from
 * overloadStateEvent instead.
 */
using UnityEngine;

[RequireComponent(typeof(Overloadable))]
public class Overloadable_Particles : MonoBehaviour
{
    [SerializeField] private GameObject _ambientParticles = default;
    [SerializeField] private GameObject _overloadingParticles = default;
    [SerializeField] private ParticleSystem _overloadParticles = default;

    private Overloadable _overloadable = default;

    private void Start()
    {
        _overloadable = GetComponent<Overloadable>();
        if(_overloadable != null)
        {
            _overloadable.overloadStateEvent.AddListener(OverloadReceived);
        }
    }

    private void Update()
    {
        if(_overloadable != null)
        {
            if(_overloadingParticles != null)
            {
                // Uses SetActive on whole objects, switching them on and off each frame as the
                // state requires.
                _overloadingParticles.SetActive(_overloadable.currentState == Overloadable.OverloadableState.Overloading);
            }
            if(_ambientParticles != null)
            {
                _ambientParticles.SetActive(_overloadable.currentState == Overloadable.OverloadableState.Idle);
            }
        }
    }

    /// <summary>
    /// Plays only on a live transition, not when Overloadable restores a saved Overloaded state.
    /// </summary>
    public void OverloadReceived(Overloadable.OverloadableState overloadableState)
    {
        if(overloadableState == Overloadable.OverloadableState.Overloaded)
        {
            _overloadParticles.Play();
        }
    }
}
