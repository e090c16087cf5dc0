/*
 * Subscribes to the distance checker's InRange before initialising it with _distance; when InRange
 * is raised it fires the conversation trigger and stops the checker.
 */
using PRIDETIX.Common.GameEvents;
using UnityEngine;

public class FountainWaypointController : MonoBehaviour
{
    [SerializeField] private float _distance;
    [SerializeField] private DistanceChecker _distanceChecker;
    [SerializeField] private GameEventTrigger _conversationTrigger;

    private void Start()
    {
        _distanceChecker.InRange += TriggerFountainEvent;
        _distanceChecker.Init(_distance);
    }

    private void TriggerFountainEvent()
    {
        _conversationTrigger.Trigger(true);
        _distanceChecker.Stop();
    }
}
