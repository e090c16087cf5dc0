/*
 * Activates or deactivates a configured object when an event's "ID" string equals this component's
 * _id, using the event's "Active" flag.
 */
using UnityEngine;

public class EventReceiver_EnableObjectByID : GameEventReceiver
{
    [SerializeField] private string _id;
    public string id { get { return _id; } }

    [SerializeField] private GameObject _object;

    protected override void ReceiveEvent(PRIDETIX.Common.GameEvents.GameEventInfo gameEventInfo)
    {
        if (gameEventInfo.GetString("ID") == _id)
        {
            if (gameEventInfo.GetBool("Active") == true)
            {
                SetObjectState(true);
            }
            else
            {
                SetObjectState(false);
            }
        }
    }

    private void SetObjectState(bool state)
    {
        // With no _object assigned, matching events leave the scene unchanged.
        if (_object != null)
        {
            _object.SetActive(state);
        }
    }
}
