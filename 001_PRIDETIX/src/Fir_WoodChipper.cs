/*
 * Two small components turn physical contacts into game events. The wood bundle runs its base
 * trigger behaviour first and then fires every listed event trigger in list order. The chipper
 * plays its particles and fires one mission trigger each time its collision checker reports a hit.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

public class WoodBundle : Collision_TriggerObject {

    #region Variables

    [SerializeField] private List<GameEventTrigger> _eventsToTrigger;

    #endregion Variables

    #region Methods

    public override void Trigger () {
        base.Trigger();

        _eventsToTrigger.ForEach(e =>
        {
            e.Trigger();
        });
    }

    #endregion Methods
}

public class WoodChipper : MonoBehaviour {

    #region Variables

    [SerializeField] private ParticleSystem _particles;
    [SerializeField] private CollisionChecker _collisionChecker;
    [SerializeField] private GameEventTrigger _missionTrigger;

    #endregion Variables

    #region UnityMethods

    private void Start ()
    {
        // Subscribed once in Start and not removed, so every later Collided raise replays the
        // particles and fires the mission trigger again.
        _collisionChecker.Collided += ActivateChipper;
    }

    #endregion UnityMethods

    #region Methods

    private void ActivateChipper()
    {
        _particles.Play();
        _missionTrigger.Trigger();
    }

    #endregion Methods
}
