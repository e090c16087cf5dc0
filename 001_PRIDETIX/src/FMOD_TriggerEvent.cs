/*
 * Drives FMOD parameters from a group of child trigger volumes. The most recently entered volume
 * that is still occupied keeps its parameters applied, and once every volume has been left the
 * general trigger fires after a delay. _triggerCache works like a stack whose last entry is the
 * newest occupied volume, and entering any volume cancels a pending delayed trigger.
 */
using FMODUnity;
using PRIDETIX.Common.Utility;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FMOD_TriggerEvent : MonoBehaviour
{
    [SerializeField]
    private StudioParameterTrigger _fmodTrigger;
    [Range(0f, 10f)]
    [SerializeField]
    private float _playerAfterSeconds;

    private List<TriggerObject_FmodAction> _triggerObjects = new List<TriggerObject_FmodAction>();
    private List<TriggerObject_FmodAction> _triggerCache = new List<TriggerObject_FmodAction>();

    private Coroutine _timerRoutine;

    private void Awake()
    {
        _triggerObjects = GetComponentsInChildren<TriggerObject_FmodAction>().ToList();
        _triggerObjects.ForEach(t => { t.triggerEvent.AddListener(AddTrigger); t.triggerExitEvent.AddListener(TriggerPreviousEvent); }); ;
    }

    private void AddTrigger(TriggerObject triggerObject)
    {
        if (_timerRoutine != null)
        {
            StopCoroutine(_timerRoutine);
        }

        // Entering the same volume twice stores it twice, and Remove later drops only the first
        // copy.
        _triggerCache.Add(triggerObject as TriggerObject_FmodAction);
    }
    private void TriggerPreviousEvent(TriggerObject triggerObject)
    {
        Logster.Log("FMOD", "LEFT: " + triggerObject.gameObject);
        _triggerCache.Remove(triggerObject as TriggerObject_FmodAction);

        // Example: entering A, entering B, then leaving B re-applies A; leaving A next, with
        // nothing cached, schedules the general trigger.
        if (_triggerCache.Count - 1 >= 0)
        {
            _triggerCache[_triggerCache.Count - 1]?.TriggerParameters();
        }
        else
        {
            PlayAfterSeconds();
        }
    }

    private void PlayAfterSeconds()
    {
        _timerRoutine = StartCoroutine(TriggerParams());
    }
    private IEnumerator TriggerParams()
    {
        yield return new WaitForSeconds(_playerAfterSeconds);
        Logster.Log("FMOD", "Play General");
        _fmodTrigger.TriggerParameters();
    }
}
