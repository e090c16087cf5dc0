/*
 * Drives an object along a path ahead of the player during a chase. Update picks a target speed
 * from where the first player is on the path relative to the object, and FixedUpdate eases the
 * actual speed toward it and moves the path object. A player who falls too far behind or strays
 * too far sends the chase back to the latest passed checkpoint, re-arming event points the object
 * is now before and teleporting every player. Start and reset arrive as global events registered
 * in Start.
 */
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine.Events;
using System;

public class ChaseController : MonoBehaviour
{
    [SerializeField] private PathObject _pathObject;
    [SerializeField] private Transform _chaseObject;
    [SerializeField] private float _failDistance;

    [SerializeField] private List<ChaseSpeed> _chaseSpeeds;
    [SerializeField] private float _veryFastSpeed;

    [SerializeField] private List<ChaseCheckpoint> _checkpoints;

    [SerializeField] private List<ChaseEventPoint> _eventPoints;

    private bool _chaseActive = false;

    /// <summary>
    /// Latest checkpoint the player has passed; -1 before the first, which ResetChase clamps to 0.
    /// </summary>
    private int _checkpointIndex = -1;

    private float _targetSpeed = 0.0f;
    private float _currentSpeed = 0.0f;
    private float _currentSpeedVelocity = 0.0f;

    private bool _reachedEnd = false;

    private void Start()
    {
		GlobalReferences.instance.chaseResetEvent.AddListener(ChaseResetReceived);
		GlobalReferences.instance.chaseStartEvent.AddListener(StartChaseReceived);

		_pathObject.SetPathDistance(0f);
    }

    private void Update()
    {
        // Within 1 unit of the path's end the chase counts as finished and target speed stays 0;
        // nothing in this class clears the flag.
        if(_pathObject.distanceOnPath >= _pathObject.path.path.length - 1f)
        {
            _reachedEnd = true;
        }

        Actor player = null;
        if (Actor_Player.players.Count > 0)
            player = Actor_Player.players[0];

        // Target speed is recomputed from zero each frame, so the object stops when there is no
        // player, the chase is inactive or no case below sets a speed.
        _targetSpeed = 0;

        if (player != null)
        {
            float playerDistance = GetPlayerDistanceOnPath(player);
            bool veryClose = IsVeryClose(player);

            if (!_reachedEnd && _chaseActive)
            {
                // Checks run in order: being within 5 units outranks the fail test, and a player
                // ahead on the path also gets the very fast speed.
                if (veryClose)
                {
                    _targetSpeed = _veryFastSpeed;
                }
                else if (Mathf.Abs(playerDistance - _pathObject.distanceOnPath) > _failDistance
                    || Vector2.Distance(player.transform.position.XZ(), _chaseObject.position.XZ()) > _failDistance)
                {
                    ResetChase();
                }
                else if (playerDistance > _pathObject.distanceOnPath)
                {
                    _targetSpeed = _veryFastSpeed;
                }
                else
                {
                    for (int i = 0; i < _chaseSpeeds.Count; i++)
                    {
                        // Each band is a gap behind the object: with the object at 50 and
                        // distanceRange (2, 6), a player between 44.01 and 47.99 gets that band's
                        // speed; the first matching band wins.
                        if (playerDistance < _pathObject.distanceOnPath - _chaseSpeeds[i].distanceRange.x - 0.01f && playerDistance > _pathObject.distanceOnPath - _chaseSpeeds[i].distanceRange.y + 0.01f)
                        {
                            _targetSpeed = _chaseSpeeds[i].speed;
                            break;
                        }
                    }
                }

                CheckCheckpoints(playerDistance);
                CheckEventPoints();
            }
        }
    }

    private void FixedUpdate()
    {
        // Smooths speed changes over about 0.25 seconds with no top speed, so band changes do not
        // jerk the object.
        _currentSpeed = Mathf.SmoothDamp(_currentSpeed, _targetSpeed, ref _currentSpeedVelocity, 0.25f, float.PositiveInfinity, Time.fixedDeltaTime);

        _pathObject.MoveAlongPath(_currentSpeed * Time.fixedDeltaTime);
    }

    private float GetPlayerDistanceOnPath(Actor player)
    {
        int minPointIndex = 0;
        float minPointDistance = float.PositiveInfinity;
        float increment = 10f;

        float d = 0;

        // Samples every 10 units of path length, maps each sample proportionally to a vertex index
        // and keeps the vertex nearest the player on the XZ plane; with length 100 and 50 points,
        // d 20 maps to index 10. Returning that vertex's cumulative length makes the result only
        // as fine as the sampling.
        while(d < _pathObject.path.path.length)
        {
            int index = Mathf.RoundToInt(ExtraMath.Map(d, 0f, _pathObject.path.path.length, 0f, _pathObject.path.path.NumPoints));
            if(index >= 0 && index < _pathObject.path.path.NumPoints)
            {
                Vector2 point = _pathObject.path.path.GetPoint(index).XZ();
                float distance = Vector2.Distance(player.transform.position.XZ(), point);
                if (distance < minPointDistance)
                {
                    minPointDistance = distance;
                    minPointIndex = index;
                }
            }

            d += increment;
        }

        return _pathObject.path.path.cumulativeLengthAtEachVertex[minPointIndex];
    }

    private bool IsVeryClose(Actor player)
    {
        if (Vector2.Distance(player.transform.position.XZ(), _chaseObject.transform.position.XZ()) < 5f)
            return true;

        return false;
    }

    private void StartChase()
    {
        _chaseActive = true;
    }

    private void ResetChase()
    {
        // Before any checkpoint is passed, index -1 clamps to the first checkpoint.
        int index = Mathf.Clamp(_checkpointIndex, 0, _checkpoints.Count);
        _pathObject.SetPathDistance(_checkpoints[index].resetPathDistance);

        // Zeroing the SmoothDamp velocity as well makes the object restart from rest.
        _currentSpeed = 0;
        _currentSpeedVelocity = 0;

        // Event points beyond the reset position are re-armed and their reset events run, so they
        // fire again when the object passes them.
        foreach(ChaseEventPoint ep in _eventPoints)
        {
            if(ep.triggered && _pathObject.distanceOnPath < ep.pathDistance)
            {
                ep.triggered = false;
                GameEventManager.Execute(ep.resetEvents);
            }
        }

        foreach(Actor actor in Actor_Player.players)
        {
            Actor_Teleport teleport = actor.GetBehaviour<Actor_Teleport>();
            if(teleport != null)
            {
                teleport.Teleport(_checkpoints[index].playerResetPosition.position, _checkpoints[index].playerResetPosition.rotation.eulerAngles.y, true);
            }
        }
    }

    private void CheckCheckpoints(float playerDistance)
    {
        for(int i = 0; i < _checkpoints.Count; i++)
        {
            // Moves the index forward to the furthest checkpoint the player has reached; it never
            // moves back.
            if(i > _checkpointIndex && playerDistance >= _checkpoints[i].checkpointDistance)
            {
                _checkpointIndex = i;
            }
        }
    }

    private void CheckEventPoints()
    {
        foreach(ChaseEventPoint ep in _eventPoints)
        {
            // Each event point fires once as the chased object, not the player, passes its path
            // distance.
            if(!ep.triggered && _pathObject.distanceOnPath >= ep.pathDistance)
            {
                ep.triggered = true;
                GameEventManager.Execute(ep.events);
            }
        }
    }

    private void ChaseResetReceived(GameEventInfo gameEventInfo)
    {
        ResetChase();
    }

    private void StartChaseReceived(GameEventInfo gameEventInfo)
    {
        StartChase();
    }

    private void OnDrawGizmos()
    {
        if(_checkpoints != null)
        {
            foreach (ChaseCheckpoint cp in _checkpoints)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(_pathObject.path.path.GetPointAtDistance(cp.checkpointDistance), 1f);

                Gizmos.color = Color.white;
                Gizmos.DrawWireSphere(_pathObject.path.path.GetPointAtDistance(cp.resetPathDistance), 1f);
            }
        }

        Gizmos.color = Color.cyan;
        if(_eventPoints != null)
        {
            foreach(ChaseEventPoint ep in _eventPoints)
            {
                Gizmos.DrawWireSphere(_pathObject.path.path.GetPointAtDistance(ep.pathDistance), 1f);
            }
        }
    }
}
[Serializable]
public class ChaseSpeed
{
    public float speed;
    /// <summary>
    /// How far behind the chased object along the path the player is: x is the smaller gap and y
    /// the larger.
    /// </summary>
    public Vector2 distanceRange;
}

[Serializable]
public class ChaseEventPoint
{
    public float pathDistance;
    public List<GameEventTrigger> events;
    public List<GameEventTrigger> resetEvents;

    /// <summary>
    /// Runtime flag, set when the point fires and cleared when a reset moves the object back before
    /// it.
    /// </summary>
    [HideInInspector] public bool triggered = false;
}

[Serializable]
public class ChaseCheckpoint
{
    public float checkpointDistance;
    public float resetPathDistance;
    public Transform playerResetPosition;
}
