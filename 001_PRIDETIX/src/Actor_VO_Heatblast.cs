/*
 * Plays voice lines for the flame form on an upward flame boost and when the flamethrower starts.
 * Each plays its configured FMOD event through the base class's one-shot call, passing that
 * event's serialized probability.
 */
using UnityEngine;
using FMODUnity;
using PRIDETIX.Common;

public class Actor_VO_Heatblast : Actor_VO
{
    #region Fields

    [EventRef, SerializeField] private string _doubleJumpEvent;
    [SerializeField] private float _doubleJumpProbability;

    [EventRef, SerializeField] private string _flamethrowerEvent;
    [SerializeField] private float _flamethrowerProbability;

    private Actor_FlameBoost _flameBoost;
    private Actor_FireShoot _fireShoot;

    #endregion
    #region Behaviours

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        
        // Listeners are wired only when the behaviour exists; the boost power argument is ignored
        // by the handler.
        _flameBoost = GetBehaviour<Actor_FlameBoost>();
        if (_flameBoost != null) { _flameBoost.upBoostEvent.AddListener(DoubleJumpReceived); }
        _fireShoot = GetBehaviour<Actor_FireShoot>();
        if (_fireShoot != null) { _fireShoot.startFireShootEvent.AddListener(FireShootReceived); }
    }

    #endregion

    #region Sound

    void DoubleJumpReceived(float power)
    {
        PlayFMODEventOneShot(_doubleJumpEvent, _doubleJumpProbability);
    }

    void FireShootReceived()
    {
        PlayFMODEventOneShot(_flamethrowerEvent, _flamethrowerProbability);
    }

    #endregion
}
