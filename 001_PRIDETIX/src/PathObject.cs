using UnityEngine;
using PathCreation;

/// <summary>
/// Moves this object along a path: it keeps its distance on the path and sits at the point and
/// facing of that distance. The distance stops at the path's end.
/// </summary>
public class PathObject : MonoBehaviour
{
    [SerializeField] private PathCreator _path;

    public PathCreator path { get { return _path; } }
    public float distanceOnPath { get; private set; }

    public void SetPathDistance(float distance)
    {
        distanceOnPath = Mathf.Clamp(distance, 0f, _path.path.length);
        transform.position = _path.path.GetPointAtDistance(distanceOnPath, EndOfPathInstruction.Stop);
        transform.rotation = _path.path.GetRotationAtDistance(distanceOnPath, EndOfPathInstruction.Stop);
    }

    public void MoveAlongPath(float distance)
    {
        SetPathDistance(distanceOnPath + distance);
    }
}
