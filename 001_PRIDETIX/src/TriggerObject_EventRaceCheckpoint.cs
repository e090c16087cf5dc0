using UnityEngine;

/// <summary>
/// A race checkpoint that can also show itself as the next one ahead, and hold an arrow pointing
/// at the checkpoint after it.
/// </summary>
public class TriggerObject_EventRaceCheckpoint : TriggerObject_RaceCheckpoint
{
    [SerializeField] private GameObject _nextObject;
    [SerializeField] private Transform _arrow;

    public override void ActivateCheckpoint()
    {
        base.ActivateCheckpoint();
        if (_nextObject != null) _nextObject.SetActive(false);
    }

    public override void DeactivateCheckpoint()
    {
        base.DeactivateCheckpoint();
        if (_nextObject != null) _nextObject.SetActive(false);
        if (_arrow != null) _arrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the preview of this checkpoint while it is still ahead of the active one.
    /// </summary>
    public void ReadyNextCheckpoint()
    {
        if (_nextObject != null) _nextObject.SetActive(true);
    }

    /// <summary>
    /// Shows the arrow and turns it, level, towards the target.
    /// </summary>
    public void PointArrowTowardsCheckpoint(Transform target)
    {
        if (_arrow == null) return;
        _arrow.gameObject.SetActive(true);
        Vector3 direction = target.position - _arrow.position;
        direction.y = 0f;
        if (direction != Vector3.zero) _arrow.rotation = Quaternion.LookRotation(direction, Vector3.up);
    }
}
