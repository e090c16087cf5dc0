using UnityEngine;

/// <summary>
/// Base of every part of an actor. The actor calls AssignActorReferences whenever its set of
/// behaviours changes, InitializeBehaviour once, then the per-frame methods while it is
/// initialized, and TerminateBehaviour when it is removed or the actor is destroyed.
/// </summary>
public class ActorBehaviour : MonoBehaviour
{
    public Actor actor { get; private set; }
    public bool initialized { get; protected set; }

    public virtual void AssignActorReferences(Actor newActor)
    {
        actor = newActor;
    }

    public virtual void InitializeBehaviour(Actor newActor)
    {
        actor = newActor;
        initialized = true;
    }

    public virtual void UpdateBehaviour() { }

    public virtual void FixedUpdateBehaviour() { }

    public virtual void LateUpdateBehaviour() { }

    /// <summary>
    /// Called after the update while the actor's debug flag is set.
    /// </summary>
    public virtual void DebugBehaviour() { }

    public virtual void TerminateBehaviour()
    {
        initialized = false;
    }

    public T GetBehaviour<T>() where T : ActorBehaviour
    {
        return actor != null ? actor.GetBehaviour<T>() : null;
    }
}
