/*
 * Plays a timed effect built from the active FXAction components beneath it. PlayEffect moves it
 * onto the actor, then a coroutine samples every action each frame with the elapsed time until the
 * latest event or range end has passed. It then flags the effect finished, waits three more
 * seconds, and destroys the actions' objects and itself. GUISampleTime lets an editor preview the
 * same actions at any time without running the routine.
 */
using FMODUnity;
using PRIDETIX.Common.Utility;
using System.Collections;
using UnityEngine;

public class SpecialFX : MonoBehaviour
{
    public enum ParentMode
    {
        ParentToActor,
        DontParent
    }
    [SerializeField]
    private ParentMode _parentingMode;

    public bool effectFinished { get; private set; }

    private FXAction[] _fxActions;

    private Actor _parentActor;
    private IEnumerator _currentRoutine;

    public void GUISampleTime(float time)
    {
        _fxActions = gameObject.GetComponentsInChildren<FXAction>(false);
        foreach (FXAction action in _fxActions)
        {
            action.GUISampleTime(time);
        }
        _fxActions = null;
    }

    public void PlayEffect(Actor parentActor)
    {
        _parentActor = parentActor;

        if (parentActor != null)
        {
            transform.position = parentActor.transform.position;
            transform.rotation = parentActor.transform.rotation;

            if (_parentingMode == ParentMode.ParentToActor)
                transform.parent = parentActor.transform;
        }

        // Replaying stops the previous run so two routines do not sample the same actions.
        if (_currentRoutine != null)
        {
            StopCoroutine(_currentRoutine);
        }

        _currentRoutine = RunFXRoutine();
        StartCoroutine(_currentRoutine);
    }
    private IEnumerator RunFXRoutine()
    {
        _fxActions = gameObject.GetComponentsInChildren<FXAction>(false);

        // The length is the largest event time or range end, and at least 0.1 seconds; for
        // example, events at 0.3 and 1.2 and a range ending at 0.8 give 1.2.
        float fxLength = 0.1f;
        foreach (FXAction action in _fxActions)
        {
            action.Initialize(this);

            if (action is FXAct_Event)
            {
                if (((FXAct_Event)action).eventTime > fxLength)
                {
                    fxLength = ((FXAct_Event)action).eventTime;
                }
            }
            else if (action is FXAct_Range)
            {
                if (((FXAct_Range)action).range.y > fxLength)
                {
                    fxLength = ((FXAct_Range)action).range.y;
                }
            }
        }

        float fxTimer = 0f;
        while (fxTimer < fxLength)
        {
            foreach (FXAction action in _fxActions)
            {
                action.SampleTime(fxTimer);
            }

            fxTimer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        _currentRoutine = null;
        effectFinished = true;

        // The loop samples only times below fxLength, so this extra sample is what fires an event
        // set exactly at the effect's length.
        foreach (FXAction action in _fxActions)
        {
            action.SampleTime(fxTimer);
        }

        yield return new WaitForSeconds(3f);
        TerminateFX();
    }

    public void TerminateFX()
    {
        foreach (FXAction action in _fxActions)
        {
            // Destroying the action objects runs their OnDestroy, which for particle actions also
            // removes a detached particle system.
            Destroy(action.gameObject);
        }

        Destroy(gameObject);
    }
}
