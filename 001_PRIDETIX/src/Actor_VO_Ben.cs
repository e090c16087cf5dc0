/*
 * Plays voice lines on two actor events: enabling the scooter and entering a trance. Each line
 * uses its own serialized probability. Listeners are attached only when the matching behaviour
 * exists on the actor, so a missing behaviour silences its line.
 */
using UnityEngine;
using FMODUnity;

public class Actor_VO_Ben : Actor_VO
{
    #region Scooter
    private Actor_Scooter _scooter;

    [EventRef, SerializeField] private string _scooterEvent;
    [SerializeField] private float _scooterProbability;
    #endregion

    #region Trance
    private Actor_LordDecibel _decibel;

    [EventRef, SerializeField] private string _tranceEvent;
    [SerializeField] private float _tranceProbability;
    #endregion

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _scooter = GetBehaviour<Actor_Scooter>();
        _decibel = GetBehaviour<Actor_LordDecibel>();

        if (_scooter != null)
        {
            _scooter.enableScooterEvent.AddListener(EnableScooterReceived);
        }

        if (_decibel != null)
        {
            _decibel.enterTranceEvent.AddListener(EnterTranceReceived);
        }
    }

    private void EnableScooterReceived()
    {
        PlayFMODEventOneShot(_scooterEvent, _scooterProbability, false);
    }

    private void EnterTranceReceived()
    {
        PlayFMODEventOneShot(_tranceEvent, _tranceProbability, false);
    }
}
