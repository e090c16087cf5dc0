/*
 * Reports enter, stay and exit to TriggerObject components whose colliders overlap a box on the
 * "Trigger" layer. UpdateBehaviour queries the overlap, calls Trigger on new objects, ResetTrigger
 * on objects that left and UpdateInTrigger on those still inside. It then replaces currentObjects.
 * FixedUpdateBehaviour detaches the box and moves it to the animator's pose.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;
using System.Collections.Generic;

public class Actor_TriggerObjects : ActorBehaviour
{
    [SerializeField]
    BoxCollider _boxCollider;

    /// <summary>
    /// Scratch set, rebuilt on every update.
    /// </summary>
    HashSet<TriggerObject> _overlappedObjects = new HashSet<TriggerObject>();

    public HashSet<TriggerObject> currentObjects { get; private set; } = new HashSet<TriggerObject>();

    Actor_Animation _animation;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _animation = GetBehaviour<Actor_Animation>();
    }

    /// <summary>
    /// The box may have been detached from the actor, so its object is destroyed explicitly.
    /// </summary>
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if(_boxCollider != null)
        {
            Destroy(_boxCollider.gameObject);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        _overlappedObjects.Clear();

        // OverlapBox takes half-extents, so size * 0.45 gives 90% of the box's local size. A size
        // of (2,2,2) queries a 1.8-unit cube.
        Collider[] overlappedColliders = Physics.OverlapBox(_boxCollider.transform.TransformPoint(_boxCollider.center), _boxCollider.size * 0.45f, _boxCollider.transform.rotation, 1 << LayerMask.NameToLayer("Trigger"));

        foreach (Collider collider in overlappedColliders)
        {
            TriggerObject[] triggerObjects = collider.GetComponents<TriggerObject>();

            if(triggerObjects.Length > 0)
            {
                foreach(TriggerObject triggerObject in triggerObjects)
                {
                    _overlappedObjects.Add(triggerObject);

                    // Trigger fires only on the first update in which the object overlaps.
                    if (currentObjects.Contains(triggerObject) == false)
                    {
                        triggerObject.Trigger(actor);
                    }
                }
            }
        }

        // Iterates the previous update's set, so objects that just entered get Trigger but no
        // UpdateInTrigger this update.
        foreach(TriggerObject currentObject in currentObjects)
        {
            if(_overlappedObjects.Contains(currentObject) == false)
            {
                currentObject.ResetTrigger(actor);
            }
            else
            {
                currentObject.UpdateInTrigger(actor);
            }
        }

        // A copy, so the next Clear of the scratch set leaves currentObjects intact.
        currentObjects = new HashSet<TriggerObject>(_overlappedObjects);
    }

    public override void FixedUpdateBehaviour()
    {
        base.FixedUpdateBehaviour();

        if (_animation != null)
        {
            // Unparented, so the box follows the animator transform instead of the actor
            // hierarchy.
            _boxCollider.transform.parent = null;
            _boxCollider.transform.position = _animation.animator.transform.position;
            _boxCollider.transform.rotation = _animation.animator.transform.rotation;
        }
    }
}
