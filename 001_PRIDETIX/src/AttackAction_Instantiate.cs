/*
 * Spawns a prefab when the attack's event fires, either as a child of this action's own transform
 * or unparented at its world position and rotation. It then hands the new instance to
 * instantiateEvent listeners.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class GameObjectEvent : SecureEvent<GameObject>
{ }

public class AttackAction_Instantiate : AttackAction_Event
{
    protected override void TriggerEvent()
    {
        base.TriggerEvent();

        GameObject asInstance = null;

        if (_parentToActor)
        {
            asInstance = Object.Instantiate(_prefab, transform);
        }
        else
        {
            asInstance = Object.Instantiate(_prefab, transform.position, transform.rotation);
        }

        instantiateEvent.Invoke(asInstance);
    }

    [SerializeField] protected GameObject _prefab;
    [SerializeField] protected bool _parentToActor;

    public GameObjectEvent instantiateEvent = new GameObjectEvent();
}
