/*
 * Gives each actor that enters the zone its own CameraSource at zone priority, fades it in, and
 * hands it to the actor's Actor_Camera2 behaviour when there is one. Every fixed step,
 * UpdateController refreshes each tracked source, and subclasses override it to move and aim the
 * camera. Exit fades each of that actor's sources out or destroys them at once, and OnDestroy runs
 * Exit for every remaining entry.
 */
using PRIDETIX.Common.Utility;
using System.Collections.Generic;
using UnityEngine;

public class CameraZone : MonoBehaviour
{
    [SerializeField]
    protected float _fov;
    [SerializeField]
    protected bool _raycastBlocking;
    [SerializeField]
    protected float _transitionLength;

    public class CameraZoneController
    {
        public Actor controller;
        public CameraSource cameraSource;
    }

    /// <summary>
    /// One entry per Enter call; an actor that enters twice holds two entries.
    /// </summary>
    protected List<CameraZoneController> _cameraZoneControllers = new List<CameraZoneController>();

    public CameraSource GetCameraSourceFromActor(Actor actor)
    {
        // Returns the source of the first entry for this actor, so the actor must have an entry.
        return _cameraZoneControllers.Find(x => x.controller == actor).cameraSource;
    }

    public virtual void Enter(Actor actor)
    {
        CameraSource cameraSource = new CameraSource(newPriorityLevel: CameraPriorityLevel.CameraZone, newPosition: transform.position, newRotation: transform.rotation, newFov: _fov, newWeight: 0f, newRaycastBlocking: _raycastBlocking, newTag: "CameraZone");
        CameraZoneController cameraZoneController = new CameraZoneController() { controller = actor, cameraSource = cameraSource };
        _cameraZoneControllers.Add(cameraZoneController);
        // Lengths of 0.001 or less skip the fade and apply full weight at once.
        if (_transitionLength > 0.001f)
        {
            cameraSource.TransitionIn(length: _transitionLength, animationCurve: AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
        }
        else
        {
            cameraSource.weight = 1f;
        }
        Actor_Camera2 behaviour = actor.GetBehaviour<Actor_Camera2>();
        if (behaviour != null)
        {
            behaviour.AddCameraSource(cameraSource);
        }
        // Runs once immediately so the source has its pose before the first FixedUpdate.
        UpdateController(cameraZoneController);
    }

    public virtual void Exit(Actor actor)
    {
        // Walks backwards so Remove does not shift entries still to be visited, and removes every
        // entry for the actor.
        for (int i = _cameraZoneControllers.Count - 1; i >= 0; i--)
        {
            CameraZoneController cameraZoneController = _cameraZoneControllers[i];
            if (cameraZoneController != null && cameraZoneController.controller == actor)
            {
                if (_transitionLength > 0.001f)
                {
                    cameraZoneController.cameraSource.TransitionOut(length: _transitionLength, animationCurve: AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
                }
                else
                {
                    cameraZoneController.cameraSource.Destroy();
                }
                // The fading source is no longer tracked, so it stops being updated while it fades
                // out.
                _cameraZoneControllers.Remove(cameraZoneController);
            }
        }
    }

    protected virtual void UpdateController(CameraZoneController cameraZoneController)
    {
        // Copied every step so inspector changes to fov and raycast blocking reach live sources.
        cameraZoneController.cameraSource.fov = _fov;
        cameraZoneController.cameraSource.raycastBlocking = _raycastBlocking;
    }

    protected virtual void FixedUpdate()
    {
        foreach (var cameraZoneController in _cameraZoneControllers)
        {
            // Skips entries whose actor has been destroyed, since a destroyed Unity object
            // compares equal to null.
            if (cameraZoneController != null && cameraZoneController.controller != null)
            {
                UpdateController(cameraZoneController);
            }
        }
    }

    void OnDestroy()
    {
        for (int i = _cameraZoneControllers.Count - 1; i >= 0; i--)
        {
            // Exit removes every entry for an actor, so one call can shrink the list by more than
            // one and leave i past the end.
            if (i >= _cameraZoneControllers.Count) continue;
            Exit(_cameraZoneControllers[i].controller);
        }
    }
}
