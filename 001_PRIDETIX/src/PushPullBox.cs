/*
 * Moves a box cell by cell on a PushPullGrid when an actor pushes or pulls it. At Start the grid
 * calls Initialize and a snapping SetCurrentCoords. After that, TryMove checks CanMove, and Move
 * shifts currentCoords and resets moveTimer to 0. Update advances moveTimer toward 10 and places
 * the box between previousCoords and currentCoords along the grid's boxMotionCurve. The helper
 * methods turn a grab point, or a world direction plus grab point, into a grid step.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Interaction;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class PushPullBox : MonoBehaviour
{
    public enum MoveType
    {
        Push = 0,
        Pull = 1,
    }

    /// <summary>
    /// moveTimer reaches 1 after _moveLength seconds and then keeps rising to 10, so the box counts
    /// as moving only during the first stretch.
    /// </summary>
    public bool moving { get { return moveTimer < 1; } }
    public bool grabbed { get; private set; }
    public float moveTimer { get; private set; }
    [SerializeField] private List<Transform> _grabPoints = default;
    public List<Transform> grabPoints { get { return _grabPoints; } }
    /// <summary>
    /// This is the number of seconds per one-cell move. For example, 0.5 makes moveTimer rise by 2
    /// per second.
    /// </summary>
    [SerializeField] private float _moveLength = default;
    public Vector2Int previousCoords { get; private set; }
    public Vector2Int currentCoords { get; private set; }

    public class MoveEvent : SecureEvent<MoveType> { }

    [SerializeField] private List<Renderer> _renderers = default;
    [SerializeField] private bool _randomizeRotation = default;

    private PushPullGrid _parentGrid = default;
    private bool _isTransparent = default;

    private void Start()
    {
        if(_randomizeRotation)
        {
            foreach(Renderer r in _renderers)
            {
                // Rounding a float in [0,3] gives 0 to 3 quarter-turns. Quarter-turns 0 and 3 come
                // up half as often as 1 and 2.
                r.transform.localRotation = Quaternion.Euler(0.0f, Mathf.RoundToInt(Random.Range(0.0f, 3.0f)) * 90, 0.0f);
            }
        }
    }

    public void Initialize(PushPullGrid parentGrid)
    {
        _parentGrid = parentGrid;
        // Starting at 10 means the box is not treated as moving before its first move.
        moveTimer = 10;
    }

    /// <summary>
    /// With snap, previous and current coords are equal, so the box sits still. Without snap, it
    /// animates from its old cell to the new one.
    /// </summary>
    public void SetCurrentCoords(Vector2Int coords, bool snap = false)
    {
        if(snap)
        {
            currentCoords = coords;
            previousCoords = currentCoords;
            moveTimer = 10;
        }
        else
        {
            previousCoords = currentCoords;
            currentCoords = coords;
            moveTimer = 0;
        }
    }

    /// <summary>
    /// Only the moving check and CanMove's cell checks gate a move. Move itself checks nothing.
    /// </summary>
    public bool TryMove(Vector2Int direction, MoveType moveType)
    {
        if(CanMove(direction, moveType, true))
        {
            Move(direction, moveType);
            return true;
        }

        return false;
    }

    public void Grab()
    {
        grabbed = true;
    }

    public void Release()
    {
        grabbed = false;
    }

    /// <summary>
    /// A grab point is refused if Ground geometry lies between the box centre (raised 0.25) and a
    /// point 0.25 past the grab point. It is also refused if Ground lies between the actor (raised
    /// 1) and that point.
    /// </summary>
    public bool CanGrabPoint(Transform checkGrabPoint, Vector3 actorPosition)
    {
        Vector3 delta = checkGrabPoint.position - transform.position;
        delta.y = 0;
        float length = delta.magnitude + 0.25f;
        delta = delta.normalized;

        if(Physics.Raycast(transform.position + (Vector3.up * 0.25f), delta, length, 1 << LayerMask.NameToLayer("Ground")))
        {
            return false;
        }

        if(Physics.Linecast(actorPosition + Vector3.up, checkGrabPoint.position + delta * 0.25f, 1 << LayerMask.NameToLayer("Ground")))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With moveCheck false, a box still in motion can be tested for its next move.
    /// </summary>
    public bool CanMove(Vector2Int direction, MoveType moveType, bool moveCheck = true)
    {
        if(moving && moveCheck)
        {
            return false;
        }

        // Bounds are 0 to gridSize minus 1 on each axis. Only other boxes block a cell; triggers
        // do not.
        Vector2Int targetCoords = currentCoords + direction;

        if(targetCoords.x < 0)
        {
            return false;
        }
        if(targetCoords.y < 0)
        {
            return false;
        }
        if(targetCoords.x >= _parentGrid.gridSize.x)
        {
            return false;
        }
        if(targetCoords.y >= _parentGrid.gridSize.y)
        {
            return false;
        }
        if(_parentGrid.BoxAtCoords(targetCoords) != null)
        {
            return false;
        }
        // A pull also needs the cell two steps away in that direction to be free of boxes. That
        // cell is not bounds-checked.
        if(moveType == MoveType.Pull)
        {
            targetCoords += direction;
            if(_parentGrid.BoxAtCoords(targetCoords) != null)
            {
                return false;
            }
        }

        return true;
    }

    public void Move(Vector2Int direction, MoveType moveType)
    {
        previousCoords = currentCoords;
        currentCoords += direction;
        moveTimer = 0;
    }

    /// <summary>
    /// Both the request and the grab-point direction are snapped to one grid axis, and the request
    /// keeps only the grab axis. Example: a grid-local request (0.8, 0, 0.3) becomes (1, 0, 0). If
    /// the grab point lies along local -z, x is zeroed and the result is (0, 0), so a sideways
    /// request yields no move.
    /// </summary>
    public Vector2Int WorldDirectionToPushDirection(Vector3 worldDirection, Transform grabPoint)
    {
        Vector3 boxToGrabPoint = grabPoint.position - transform.position;
        boxToGrabPoint.y = 0;
        boxToGrabPoint = boxToGrabPoint.normalized;

        Vector3 requestedLocalDirection = _parentGrid.transform.InverseTransformDirection(worldDirection);
        if(Mathf.Abs(requestedLocalDirection.x) > Mathf.Abs(requestedLocalDirection.z))
        {
            requestedLocalDirection.z = 0;
        }
        else
        {
            requestedLocalDirection.x = 0;
        }
        // A zero vector stays zero after normalizing, so no input gives (0, 0).
        requestedLocalDirection = requestedLocalDirection.normalized;

        Vector3 grabPointLocalRelative = _parentGrid.transform.InverseTransformDirection(boxToGrabPoint);

        if(Mathf.Abs(grabPointLocalRelative.x) > Mathf.Abs(grabPointLocalRelative.z))
        {
            requestedLocalDirection.z = 0;
        }
        else
        {
            requestedLocalDirection.x = 0;
        }

        return new Vector2Int(Mathf.RoundToInt(requestedLocalDirection.x), Mathf.RoundToInt(requestedLocalDirection.z));
    }

    /// <summary>
    /// The local offset is rounded per axis. A point straight off a side gives a unit step such as
    /// (0, -1). A point at exactly 45° gives (1, 1), since 0.707 rounds to 1.
    /// </summary>
    public Vector2Int GrabPointToGridDirection(Transform grabPoint)
    {
        Vector3 boxToGrabPoint = grabPoint.position - transform.position;
        boxToGrabPoint.y = 0;
        boxToGrabPoint = boxToGrabPoint.normalized;
        Vector3 grabPointLocalRelative = _parentGrid.transform.InverseTransformDirection(boxToGrabPoint);
        return new Vector2Int(Mathf.RoundToInt(grabPointLocalRelative.x), Mathf.RoundToInt(grabPointLocalRelative.z));
    }

    private void Update()
    {
        if(_parentGrid != null)
        {
            // The timer runs in units of _moveLength and then rests at 10.
            moveTimer = Mathf.MoveTowards(moveTimer, 10, Time.deltaTime / _moveLength);
            // Past progress 1 the result depends on how boxMotionCurve is shaped beyond 1.
            transform.position = Vector3.Lerp(_parentGrid.IndicesToPostion(previousCoords), _parentGrid.IndicesToPostion(currentCoords), _parentGrid.boxMotionCurve.Evaluate(moveTimer));
        }
        // Transparency lasts one frame, because the flag is cleared here. SetTransparent has to be
        // called every frame to keep the fade. Otherwise the next Update makes the box opaque
        // again.
        if(_isTransparent)
        {
            foreach(Renderer r in _renderers)
            {
                if(r != null && r.enabled == true)
                {
                    r.material.SetColor("_Color", new Color(1, 1, 1, 0.5f));
                }
            }
            _isTransparent = false;
        }
        else
        {
            foreach(Renderer r in _renderers)
            {
                if(r != null && r.enabled == true)
                {
                    r.material.SetColor("_Color", new Color(1, 1, 1, 1));
                }
            }
        }
    }

    public void SetTransparent()
    {
        _isTransparent = true;
    }
}
