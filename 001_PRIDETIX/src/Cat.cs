/*
 * Moves the object hop by hop through _catPoints. Each frame, Update advances a 0 to 1 progress
 * value for the current hop, and AlignPosition and AlignRotation ease the transform toward the arc
 * that GetPoint gives between the previous and current point. GetSpeedMultiplier scales the rate
 * so longer or higher hops take longer. Stop points hold the cat until a player is near. Each
 * advance is followed by a short pause before the next Jump trigger, and reaching the last point
 * runs the finish triggers once.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;

public class Cat : MonoBehaviour 
{
    [SerializeField] private Animator _animator;
    [SerializeField] private float _speed;
    [SerializeField] private AnimationCurve _jumpCurve;
    [SerializeField] private float _distanceFromPlayer = 5.0f;

    [SerializeField] private List<CatPoint> _catPoints;

    [SerializeField] private List<GameEventTrigger> _triggersOnMoveAfterStop;
    [SerializeField] private List<GameEventTrigger> _triggersOnFinish;

    /// <summary>
    /// Index of the point being hopped to; the hop starts at the previous point, or at point 0
    /// itself when this is 0.
    /// </summary>
    private int _currentPointIndex = 0;
    private float _currentTime = 0.0f;
    private bool _finished = false;

    private float _pauseTimer = 0.0f;
    private float _pauseTime = 0.25f;

    private bool _jumped = false;
    private bool _landed = false;

    private void Update()
    {
        AlignPosition();
        AlignRotation();

        // After each advance the cat waits _pauseTime seconds; clearing _jumped here makes Jump
        // fire once when the pause ends.
        if (_pauseTimer > 0)
        {
            _pauseTimer -= Time.deltaTime;
            _jumped = false;
            return;
        }

        if (!_jumped)
        {
            _jumped = true;
            if (_animator != null)
                _animator.SetTrigger("Jump");
        }

        // Point 0 has no previous point, so progress is forced to 1 and the cat counts as landed
        // there.
        if (_currentPointIndex == 0)
        {
            _currentTime = 1;
        }
        else
        {
            // Example: speed 4 over a 3-unit hop to a point with jumpHeight 1 gives 4 / (3 + 1) =
            // 1 progress per second, so the hop takes one second.
            _currentTime = Mathf.MoveTowards(_currentTime, 1, (_speed * GetSpeedMultiplier(_catPoints[_currentPointIndex - 1], _catPoints[_currentPointIndex]) * Time.deltaTime));
        }

		// Progress above 0.99 counts as landed; _landed limits Land to one trigger per hop and is
		// cleared below while airborne.
		if (_currentTime > 0.99f)
		{
			if (!_landed)
			{
				_landed = true;
				if (_animator != null)
					_animator.SetTrigger("Land");
			}

			if (_currentPointIndex >= _catPoints.Count - 1)
            {
                if (!_finished)
                    Finish();
            }
            else if (_catPoints[_currentPointIndex].stopPoint)
            {
                if (PlayerIsClose())
                {
                    GameEventManager.Execute(_triggersOnMoveAfterStop);
                    MoveToNextPoint();
                }
            }
            else
            {
                MoveToNextPoint();
            }
        }
        else
        {
            _landed = false;
        }
    }

    private void Finish()
    {
        _finished = true;
        GameEventManager.Execute(_triggersOnFinish);
    }

    [ContextMenu("Move To Next Point")]
    private void MoveToNextPoint()
    {
        _pauseTimer = _pauseTime;
        _currentPointIndex++;
        _currentTime = 0;
    }

    private bool PlayerIsClose()
    {
        foreach(Actor player in Actor_Player.players)
        {
            if(Vector3.Distance(this.transform.position, player.transform.position) < _distanceFromPlayer)
            {
                return true;
            }
        }

        return false;
    }

    private void AlignPosition()
    {
        // Eases toward the arc point instead of snapping; at 60 frames per second the lerp factor
        // is 0.4. Clamping the previous index to 0 lets point 0 serve as both ends.
        transform.position = Vector3.Lerp(transform.position, GetPoint(_catPoints[Mathf.Max(_currentPointIndex - 1, 0)], _catPoints[_currentPointIndex], _currentTime), Time.deltaTime * 24f);
    }

    private void AlignRotation()
    {
        // Turns only while more than 2 units from the target point, facing the segment direction
        // flattened to the horizontal so the cat never pitches.
        if(_currentPointIndex > 0 && Vector3.Distance(transform.position, _catPoints[_currentPointIndex].point.position) > 2f)
        {
            Vector3 direction = _catPoints[_currentPointIndex].point.position - _catPoints[_currentPointIndex - 1].point.position;
            direction.y = 0f;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.deltaTime * 16f);
		}
    }

    private Vector3 GetPoint(CatPoint point1, CatPoint point2, float time)
    {
        if (point1.point == null)
            return Vector3.zero;
        if (point2.point == null) 
            return Vector3.zero;

        Vector3 position = Vector3.Lerp(point1.point.position, point2.point.position, time);

        // The jump curve, scaled by the destination point's jumpHeight, lifts the straight-line
        // position into an arc.
        position.y += _jumpCurve.Evaluate(time) * point2.jumpHeight;

        return position;
    }

    private float GetSpeedMultiplier(CatPoint point1, CatPoint point2)
    {
        if (point1.point == null)
            return 1;
        if (point2.point == null)
            return 1;

        float distance = Vector3.Distance(point1.point.position, point2.point.position);
        distance += point2.jumpHeight;
        return 1.0f / distance;
    }

    private void OnDrawGizmos()
    {
        int subSections = 10;
        if (_catPoints != null)
        {
            for (int i = 1; i < _catPoints.Count; i++)
            {
                CatPoint point1 = _catPoints[i - 1];
                CatPoint point2 = _catPoints[i];

                // Draws each segment as ten straight pieces sampled along the same arc GetPoint
                // gives at runtime.
                for (int j = 1; j <= subSections; j++)
                {
                    float a = ExtraMath.Map(j - 1, 0, subSections, 0, 1);
                    float b = ExtraMath.Map(j, 0, subSections, 0, 1);

                    Gizmos.color = Color.magenta;
                    Gizmos.DrawLine(GetPoint(point1, point2, a), GetPoint(point1, point2, b));
                }

                if (_catPoints[i].stopPoint)
                {
                    Gizmos.DrawWireSphere(_catPoints[i].point.position, 0.2f);
                }
            }
        }
    }
}
