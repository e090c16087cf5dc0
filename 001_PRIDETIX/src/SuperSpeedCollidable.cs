/*
 * Handles an impact through Collide: it detaches and plays the destroy particles, destroys the
 * destroy object and fires the impact game events. Each part is skipped when unset, except the
 * event list.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.GameEvents.GameTypeEvents;

public class SuperSpeedCollidable : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _destroyParticles;

    [SerializeField]
    private GameObject _destroyObject;

    [SerializeField]
    private List<GameEventTrigger> _triggersOnImpact;

    public virtual void Collide()
    {
        if (_destroyParticles != null)
        {
            // Unparenting first lets the particles keep playing if their parent is the destroyed
            // object. They are then removed after ten seconds.
            _destroyParticles.transform.parent = null;
            _destroyParticles.Play();
            Destroy(_destroyParticles.gameObject, 10.0f);
        }

        if (_destroyObject != null)
        {
            Destroy(_destroyObject);
        }

        GameEventManager.Execute(_triggersOnImpact);
    }
}
