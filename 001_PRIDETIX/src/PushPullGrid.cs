/*
 * Holds a rectangular grid of cells and, at Start, snaps child PushPullBox and PushPullTrigger
 * objects onto it. Cell (x, y) sits at local position (x, 0, y) times _gridScale, taken through
 * the grid's transform, so the grid's rotation and scale also shape PushPullBox's direction math.
 * BoxAtCoords is the occupancy query that boxes rely on in CanMove. It scans the box list and
 * returns the first box whose currentCoords match, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PushPullGrid : MonoBehaviour
{
    [SerializeField] private Vector2Int _gridSize = default;
    public AnimationCurve boxMotionCurve { get { return _boxMotionCurve; } }

    public Vector2Int gridSize { get { return _gridSize; } }
    [SerializeField] private AnimationCurve _boxMotionCurve = default;
    [SerializeField] private float _gridScale = 2;
    [SerializeField] private bool _debugDraw = default;

    /// <summary>
    /// The lists are filled only at Start from the children present then. Boxes added later are
    /// never found by BoxAtCoords.
    /// </summary>
    private List<PushPullBox> _boxes = new List<PushPullBox>();
    private List<PushPullTrigger> _triggers = new List<PushPullTrigger>();

    private void Start()
    {
        _boxes = new List<PushPullBox>(transform.GetComponentsInChildren<PushPullBox>());
        for(int i = 0; i < _boxes.Count; ++i)
        {
            // This searches for the nearest cell in local space. Example with scale 2: a box at
            // local (3.1, 0, 0.8) goes to (2, 0), because 3.1 is 0.9 from 4 and 0.8 is 0.8 from 0.
            // A tie keeps the lower x, then the lower y. Boxes outside the grid snap to the
            // nearest edge cell.
            Vector3 boxLocalPosition = transform.InverseTransformPoint(_boxes[i].transform.position);
            float dist = float.PositiveInfinity;
            Vector2Int coords = default;
            for(int x = 0; x < _gridSize.x; ++x)
            {
                for(int y = 0; y < _gridSize.y; ++y)
                {
                    float d = Vector3.Distance(boxLocalPosition, new Vector3(x, 0, y) * _gridScale);
                    if(d < dist)
                    {
                        // Two boxes can snap to the same cell, and BoxAtCoords then returns only
                        // the earlier one in the list.
                        coords = new Vector2Int(x, y);
                        dist = d;
                    }
                }
            }

            _boxes[i].Initialize(this);
            // Snapping makes previous and current coords equal, so the box's own Update holds it
            // on this cell.
            _boxes[i].SetCurrentCoords(new Vector2Int(coords.x, coords.y), true);
            _boxes[i].transform.position = IndicesToPostion(coords.x, coords.y);
        }

        _triggers = new List<PushPullTrigger>(transform.GetComponentsInChildren<PushPullTrigger>());
        for(int i = 0; i < _triggers.Count; ++i)
        {
            Vector3 triggerLocalPosition = transform.InverseTransformPoint(_triggers[i].transform.position);
            float dist = float.PositiveInfinity;
            Vector2Int coords = default;
            for(int x = 0; x < _gridSize.x; ++x)
            {
                for(int y = 0; y < _gridSize.y; ++y)
                {
                    float d = Vector3.Distance(triggerLocalPosition, new Vector3(x, 0, y) * _gridScale);
                    if(d < dist)
                    {
                        coords = new Vector2Int(x, y);
                        dist = d;
                    }
                }
            }

            _triggers[i].Initialize(this);
            // Triggers only store their cell. PushPullTrigger compares it with its box each frame.
            _triggers[i].SetCurrentCoords(new Vector2Int(coords.x, coords.y));
            _triggers[i].transform.position = IndicesToPostion(coords.x, coords.y);
        }
    }

    public Vector3 IndicesToPostion(Vector2Int coords)
    {
        return IndicesToPostion(coords.x, coords.y);
    }

    public Vector3 IndicesToPostion(int x, int y)
    {
        // TransformPoint applies the transform's scale too, so world spacing is _gridScale times
        // the grid's scale.
        return transform.TransformPoint(new Vector3(x, 0, y) * _gridScale);
    }

    public PushPullBox BoxAtCoords(Vector2Int coords)
    {
        return BoxAtCoords(coords.x, coords.y);
    }

    /// <summary>
    /// Coords outside the grid never match a box and return null.
    /// </summary>
    public PushPullBox BoxAtCoords(int x, int y)
    {
        foreach(PushPullBox box in _boxes)
        {
            if(box.currentCoords.x == x && box.currentCoords.y == y)
            {
                return box;
            }
        }
        return null;
    }

    private void OnDrawGizmos()
    {
        // Outside play mode Start has not run and _boxes is empty, so every cell draws green.
        if(_debugDraw)
        {
            for(int x = 0; x < _gridSize.x; ++x)
            {
                for(int y = 0; y < _gridSize.y; ++y)
                {
                    Color color = Color.green;
                    if(BoxAtCoords(x, y) != null)
                    {
                        color = Color.red;
                    }

                    Vector3 pos = transform.TransformPoint(new Vector3(x, 0, y) * _gridScale);
                    // The four lines outline a square 96% of the cell's width. It is red when a
                    // box occupies the cell.
                    Debug.DrawLine(pos - transform.forward * _gridScale * 0.48f - transform.right * _gridScale * 0.48f, pos + transform.forward * _gridScale * 0.48f - transform.right * _gridScale * 0.48f, color);
                    Debug.DrawLine(pos + transform.forward * _gridScale * 0.48f - transform.right * _gridScale * 0.48f, pos + transform.forward * _gridScale * 0.48f + transform.right * _gridScale * 0.48f, color);
                    Debug.DrawLine(pos + transform.forward * _gridScale * 0.48f + transform.right * _gridScale * 0.48f, pos - transform.forward * _gridScale * 0.48f + transform.right * _gridScale * 0.48f, color);
                    Debug.DrawLine(pos - transform.forward * _gridScale * 0.48f + transform.right * _gridScale * 0.48f, pos - transform.forward * _gridScale * 0.48f - transform.right * _gridScale * 0.48f, color);
                }
            }
        }
    }
}
