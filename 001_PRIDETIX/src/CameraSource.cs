/*
 * Describes one candidate camera pose: its priority level, field of view, raycast settings and a
 * blend weight that camera behaviours can mix. TransitionIn and TransitionOut animate the weight
 * through coroutines on CoroutineRunner and cancel each other. A completed fade-out calls Destroy,
 * which notifies destroyEvent listeners once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PRIDETIX.Common.Utility;

public class CameraSource
{
    public class CameraSourceEvent : SecureEvent<CameraSource> {}

    public CameraPriorityLevel priorityLevel;
    public Vector3 position;
    public Quaternion rotation;
    public float fov;
    public float weight;
    public bool raycastBlocking;
    public bool raycastSmoothing = true;
    public float raycastBufferDistance = 0.25f;
    public float currentRaycastDistance;

    public bool destroyed;
    public CameraSourceEvent destroyEvent = new CameraSourceEvent();

    public string tag;

    /// <summary>
    /// Leaves raycastSmoothing, raycastBufferDistance and currentRaycastDistance at their field
    /// defaults.
    /// </summary>
    public CameraSource(CameraPriorityLevel newPriorityLevel, Vector3 newPosition, Quaternion newRotation, float newFov, float newWeight, bool newRaycastBlocking, string newTag)
    {
        priorityLevel = newPriorityLevel;
        position = newPosition;
        rotation = newRotation;
        fov = newFov;
        weight = newWeight;
        raycastBlocking = newRaycastBlocking;
        destroyEvent = new CameraSourceEvent();
        tag = newTag;
    }

    /// <summary>
    /// Idempotent: the destroyed flag ensures listeners get at most one notification.
    /// </summary>
    public void Destroy()
    {
        if (!destroyed)
        {
            destroyed = true;
            if (destroyEvent != null)
            {
                destroyEvent.Invoke(this);
            }
        }
    }

    System.Collections.IEnumerator _transitionInRoutine;
    /// <summary>
    /// Stops a running fade-out first. If a fade-in is already running, the call does nothing, so
    /// its new length and curve are ignored.
    /// </summary>
    public void TransitionIn(float length, AnimationCurve animationCurve)
    {
        if (_transitionOutRoutine != null)
        {
            CoroutineRunner.StopCoroutine(_transitionOutRoutine);
            _transitionOutRoutine = null;
        }

        if (_transitionInRoutine == null)
        {
            _transitionInRoutine = TransitionInRoutine(length, animationCurve);
            CoroutineRunner.RunCoroutine(_transitionInRoutine);
        }
    }

    IEnumerator TransitionInRoutine(float length, AnimationCurve animationCurve)
    {
        // The timer starts from the current weight, so an interrupted fade resumes: weight 0.4
        // with length 2 reaches 1 after 0.6 × 2 = 1.2 seconds of scaled time.
        var timer = weight;
        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            weight = animationCurve.Evaluate(timer);
            yield return 0f;
        }
        // Snaps to exactly 1 and clears the handle so a later TransitionIn can start again.
        weight = 1f;
        _transitionInRoutine = null;
    }

    System.Collections.IEnumerator _transitionOutRoutine;
    public void TransitionOut(float length, AnimationCurve animationCurve)
    {
        if (_transitionInRoutine != null)
        {
            CoroutineRunner.StopCoroutine(_transitionInRoutine);
            _transitionInRoutine = null;
        }

        if (_transitionOutRoutine == null)
        {
            _transitionOutRoutine = TransitionOutRoutine(length, animationCurve);
            CoroutineRunner.RunCoroutine(_transitionOutRoutine);
        }
    }

    IEnumerator TransitionOutRoutine(float length, AnimationCurve animationCurve)
    {
        // Starts from the remaining weight and evaluates the curve backwards. A fade-out begun at
        // weight 0.7 starts its timer at 0.3.
        var timer = 1f - weight;
        while (timer < 1f)
        {
            timer += Time.deltaTime / length;
            weight = animationCurve.Evaluate(1f - timer);
            yield return 0f;
        }
        weight = 0f;
        _transitionOutRoutine = null;

        // Reaching zero weight ends the source's life; owners learn of it through destroyEvent.
        Destroy();
    }
}
