using PRIDETIX.Common.GameEvents;
using UnityEngine;

/// <summary>
/// Base of the components that act on a game event: joins its channel in Awake, leaves it on
/// destroy, and hands each raised event's info to ReceiveEvent, which subclasses override.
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

    protected virtual void OnDestroy()
    {
        if (_gameEventData != null)
        {
            _gameEventData.RemoveListener(ReceiveEvent);
        }
    }

    protected virtual void ReceiveEvent(GameEventInfo info)
    {
    }
}
