/*
 * Base for camera behaviours attached to an actor. It finds the actor's Actor_Camera, tracks
 * whether it holds priority, and turns priority changes into OnGainPriority and OnLosePriority
 * calls. On gain it also calls Snap when there was no previous behaviour or that behaviour asks
 * for it.
 */
using PathCreation;
using UnityEngine;
using UnityEngine.Video;

public class CameraBehaviour : MonoBehaviour
{
    public enum CameraPriority { CharacterController, Ability, TriggerZone, Minigame, Conversation, Cutscene };

    protected Actor _parentActor;

    protected bool _hasPriority;

    protected Actor_Camera _camera;

    public virtual bool SnapOnLosePriority()
    {
        return false;
    }
    public virtual CameraPriority GetCameraPriority()
    {
        return CameraPriority.CharacterController;
    }
    public virtual void Initialize(Actor parentActor)
    {
        _parentActor = parentActor;
        _camera = parentActor.GetBehaviour<Actor_Camera>();
    }
    public void SetHasPriority(bool hasPriority, CameraBehaviour previousBehaviour)
    {
        // Hooks fire only on a real change; setting the same value again does nothing.
        bool oldPriority = _hasPriority;
        _hasPriority = hasPriority;

        if(hasPriority == true && oldPriority == false)
        {
            OnGainPriority(previousBehaviour);
        }
        else if(hasPriority == false && oldPriority == true)
        {
            OnLosePriority();
        }
    }
    protected virtual void Snap() { }
    private void OnDestroy()
    {
        // Destroying the active behaviour still runs its loss hook.
        if (_hasPriority)
        {
            OnLosePriority();
        }
    }
    protected virtual void OnGainPriority(CameraBehaviour previousBehaviour)
    {
        if(previousBehaviour == null || previousBehaviour.SnapOnLosePriority())
        {
            Snap();
        }
    }
    protected virtual void OnLosePriority() { }
    public virtual void UpdateBehaviour() { }
    public virtual void FixedUpdateBehaviour() { }
}
