/*
 * Builds an invisible wall of trigger box colliders along a polygon of points given in this
 * object's local space, with one child object for each edge. GenerateColliders runs from the
 * context menu. It first deletes every child of this object, then creates the new segments, and
 * hands each one the shared reset position, the reset object and a resettable flag. OnDrawGizmos
 * draws the same outline in the editor. _closedLoop decides whether the last point also joins back
 * to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionBounds : MonoBehaviour
{
    [SerializeField] private float _thiccness = 5;
    [SerializeField] private float _height = 100;
    [SerializeField] private PositionData _resetPosition;
    [SerializeField] private Transform _resetObject;
    [SerializeField] private List<Vector3> _polygonPoints = new List<Vector3>();
    [SerializeField] private bool _closedLoop;

    /// <summary>
    /// Unity calls this when the component is added or reset, which seeds a 100 by 100 square
    /// centred on the object.
    /// </summary>
    private void Reset()
    {
        _polygonPoints = new List<Vector3>();
        _polygonPoints.Add(new Vector3(50, 0, 50));
        _polygonPoints.Add(new Vector3(50, 0, -50));
        _polygonPoints.Add(new Vector3(-50, 0, -50));
        _polygonPoints.Add(new Vector3(-50, 0, 50));
    }

    [ContextMenu("Generate Colliders")]
    public void GenerateColliders()
    {
        // Every child is removed, not only earlier segments. The loop runs backwards so indices
        // stay valid while DestroyImmediate removes children in the editor; in play mode Destroy
        // is deferred.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (Application.isPlaying)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            else
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }

        // Four points give four segments when closed but three when open, because the open path
        // has no edge from the last point back to the first.
        int cachedCount = _polygonPoints.Count;
        if (!_closedLoop)
        {
            cachedCount = _polygonPoints.Count - 1;
        }
        for (int i = 0; i < cachedCount; i++)
        {
            Vector3 pointA = this.transform.TransformPoint(_polygonPoints[i]);
            int nextIndex = i + 1;
            if (_closedLoop)
            {
                // In a closed loop cachedCount equals the point count, so with four points segment
                // 3 wraps around and joins point 3 to point 0.
                if (nextIndex >= cachedCount)
                {
                    nextIndex = 0;
                }
            }
            Vector3 pointB = this.transform.TransformPoint(_polygonPoints[nextIndex]);

            // The segment is placed at the world-space midpoint of the edge; for example,
            // (50,0,50) and (50,0,-50) give (50,0,0).
            GameObject boundSegment = new GameObject("Segment" + i, typeof(BoxCollider), typeof(TriggerObject_MissionBounds))
            {
                transform =
                {
                    parent = this.transform,
                    position = pointA + (pointB - pointA) /2
                }
            };
            boundSegment.GetComponent<TriggerObject_MissionBounds>().SetResetPosition(_resetPosition);
            boundSegment.GetComponent<TriggerObject_MissionBounds>().SetResetObject(_resetObject);
            boundSegment.GetComponent<TriggerObject_MissionBounds>().SetResettable(true);
            boundSegment.layer = LayerMask.NameToLayer("Trigger");

            Vector3 dirV = pointB - pointA;
            // Dropping the height difference keeps each box upright and measures only the
            // horizontal length of the edge.
            dirV.y = 0;

            boundSegment.transform.rotation = Quaternion.LookRotation(dirV, Vector3.up);
            // The box's z axis runs along the edge. A 100-unit edge with thickness 5 gets a z
            // scale of 102.5, which overlaps the neighbouring segments at the corners.
            boundSegment.transform.localScale = new Vector3(_thiccness, _height, dirV.magnitude + _thiccness /2);
        }

    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.grey;
        // Draws Count-1 lines between consecutive points, matching the open-path segments; the
        // closing line is added below only for a closed loop.
        for (int i = 0; i < _polygonPoints.Count - 1; i++)
        {
            Gizmos.DrawLine(this.transform.TransformPoint(_polygonPoints[i]), this.transform.TransformPoint(_polygonPoints[i+1]));
        }

        if (_closedLoop)
        {
            Gizmos.DrawLine(this.transform.TransformPoint(_polygonPoints[_polygonPoints.Count - 1]), this.transform.TransformPoint(_polygonPoints[0]));
        }
    }
}
