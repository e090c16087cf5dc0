using PRIDETIX.Common.GameEvents;
using UnityEngine;

/// <summary>
/// Base of the components that act on a game event: joins its channel in Awake, and hands each
/// raised event's info to ReceiveEvent, which subclasses override. It declares no OnDestroy, which
/// a subclass may declare for itself: the channel drops a destroyed receiver when next raised.
/// </summary>
public class GameEventReceiver : MonoBehaviour
{
    [SerializeField] private GameEventData _gameEventData;

    protected virtual void Awake()
    {
        if (_gameEventData != null)
        {
            _gameEventData.AddListener(ReceiveEvent);
        }
    }

    protected virtual void ReceiveEvent(GameEventInfo info)
    {
    }
}
