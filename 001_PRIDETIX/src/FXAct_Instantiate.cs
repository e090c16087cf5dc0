/*
 * At its event time, spawns the prefab and passes the new object to instantiateEvent listeners.
 */
using UnityEngine;

public class FXAct_Instantiate : FXAct_Event
{
    [SerializeField]
    protected GameObject _prefab;
    [SerializeField]
    protected bool _parentToActor;

    protected override void TriggerEvent()
    {
        base.TriggerEvent();

        GameObject instance = null;
        // When set, the copy becomes a child of this action's own transform; otherwise it is
        // placed at this transform's world pose with no parent.
        if (_parentToActor)
        {
            instance = Instantiate(_prefab, transform);
        }
        else
        {
            instance = Instantiate(_prefab, transform.position, transform.rotation);
        }

        instantiateEvent.Invoke(instance);
    }

    public GameObjectEvent instantiateEvent = new GameObjectEvent();
}
