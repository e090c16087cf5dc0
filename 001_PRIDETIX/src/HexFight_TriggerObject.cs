/*
 * Trigger that reports to its controller when it fires, passing itself so the controller can read
 * its list index and its target's position. The index stays 0 until Init sets it.
 */
using System;
using UnityEngine;

public class HexFight_TriggerObject : TriggerObject
{
    [SerializeField] private GameObject _targetGo = null;

    public Action<HexFight_TriggerObject> Triggered;

    private int _index = 0;

    private void OnTriggered()
    {
        if(Triggered != null)
        {
            Triggered.Invoke(this);
        }
    }

    public void Init(int index)
    {
        _index = index;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        OnTriggered();
    }

    public int GetIndex()
    {
        return _index;
    }

    public Vector3 GetNextTarget()
    {
        return _targetGo.transform.position;
    }
}
