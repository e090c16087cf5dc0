/*
 * On Start, waits _delay seconds of real time, unaffected by time scale, then fires _fadeTrigger
 * once with true.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections;
using UnityEngine;

public class CameraFadeTrigger : MonoBehaviour
{
    [SerializeField] private GameEventTrigger _fadeTrigger;
    [SerializeField] private float _delay;

    private void Start()
    {
        StartCoroutine(FadeRoutine());
    }
    private IEnumerator FadeRoutine()
    {
        yield return new WaitForSecondsRealtime(_delay);
        _fadeTrigger.Trigger(true);
    }
}
