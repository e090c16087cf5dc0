using UnityEngine;

/// <summary>
/// One contribution to an actor's movement, kept by a MovementSourceGroup until destroyed. An
/// Override source replaces all movement of lower priority; an Additive one adds to the result.
/// A movement given relative to a transform is turned by that transform's rotation.
/// </summary>
public class MovementSource
{
    public enum MotionType
    {
        Override, Additive
    }

    public Vector3 movement;
    public Transform relativeTransform;
    public MovementPriorityLevel priority;
    public MotionType motionType;
    public string tag;

    public bool destroyed { get; private set; }

    public MovementSource(Vector3 movement, Transform relativeTransform, MovementPriorityLevel priority, MotionType motionType, string tag)
    {
        this.movement = movement;
        this.relativeTransform = relativeTransform;
        this.priority = priority;
        this.motionType = motionType;
        this.tag = tag;
    }

    public Vector3 worldMovement
    {
        get { return relativeTransform != null ? relativeTransform.TransformDirection(movement) : movement; }
    }

    /// <summary>
    /// The group drops a destroyed source on its next evaluation.
    /// </summary>
    public void Destroy()
    {
        destroyed = true;
    }
}
