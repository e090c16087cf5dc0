/*
 * Groups ordered trigger objects for one phase. Each hit sends its target position through
 * Triggered, disables that trigger and any earlier one still active, and counts them. Once every
 * trigger is counted, FinalTrigger sends the fight position and fight positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HexFight_TriggerController : MonoBehaviour
{
	[SerializeField] private List<HexFight_TriggerObject> _triggerObjects = null;
	[SerializeField] private GameObject _fightPos = null;
	[SerializeField] private List<Transform> _fightPositions = null;

	public event Action<Vector3> Triggered;
	public event Action<Vector3, List<Transform>> FinalTrigger;

	private int _timesTriggered = 0;

	private void OnTriggered(Vector3 pos)
    {
		if(Triggered != null)
		{
			Triggered.Invoke(pos);
		}
    }

	private void OnFinalTrigger()
    {
		if(FinalTrigger != null)
        {
			FinalTrigger.Invoke(_fightPos.transform.position, _fightPositions);
        }
    }

	private void Start()
    {
		// Indices follow list order and are set before subscribing, so GetIndex maps back into
		// _triggerObjects.
		for (int i = 0; i < _triggerObjects.Count; i++) { _triggerObjects[i].Init(i); }
		_triggerObjects.ForEach(t => t.Triggered += TriggeredObject);
	}
	
	public void TriggeredObject(HexFight_TriggerObject triggerObject)
    {
		OnTriggered(triggerObject.GetNextTarget());
		_triggerObjects[triggerObject.GetIndex()].gameObject.SetActive(false);
		_timesTriggered++;

		// Skipped earlier triggers count too. With 4 triggers, hitting index 2 first counts 3, and
		// then index 3 reaches 4 and fires FinalTrigger.
		for (int i = 0; i < triggerObject.GetIndex(); i++)
        {
			if(_triggerObjects[i].gameObject.activeSelf)
            {
				_triggerObjects[i].gameObject.SetActive(false);
				_timesTriggered++;
			}
        }

		Debug.Log(_timesTriggered);
		if(_timesTriggered >= _triggerObjects.Count)
        {
			OnFinalTrigger();
		}
	}
}
