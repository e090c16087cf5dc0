/*
 * Animates a child box in front of this object. Each frame it offsets the box along
 * transform.forward by a curve, drops it onto the nearest Ground hit below, then adds a curved
 * bounce and spin. The animation takes _animationLength seconds, and the object destroys itself
 * after _destroyTime.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaseBoxObstacle : MonoBehaviour
{

    [SerializeField] private Transform _boxObject;
    [SerializeField] private AnimationCurve _bounceCurve;
    [SerializeField] private AnimationCurve _lateralMotionCurve;

    [SerializeField] private float _bounceHeight;
    [SerializeField] private float _heightOffset;
    [SerializeField] private float _animationLength;
    [SerializeField] private float _lateralDistance;
    [SerializeField] private float _spinAmount;

    [SerializeField] private float _destroyTime;

    private float _animationTimer;

    [ContextMenu("Reset Anim")]
    private void ResetAnim()
    {
        _animationTimer = 0.0f;
    }

    private void Start()
    {
        Destroy(gameObject, _destroyTime);
    }

    private void Update()
    {
        _boxObject.position = transform.position + transform.forward * _lateralMotionCurve.Evaluate(_animationTimer) * _lateralDistance;

        // Casts from 2 units above the box and sorts hits by distance, since RaycastAll returns
        // them unordered; the box's own collider is skipped.
        List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(_boxObject.transform.position + Vector3.up * 2, Vector3.down, 100, 1 << LayerMask.NameToLayer("Ground")));
        hits.Sort((x, y) => x.distance.CompareTo(y.distance));
        foreach (RaycastHit hit in hits)
        {
            if(hit.collider.gameObject != _boxObject.gameObject)
            {
                _boxObject.position = hit.point;
                _boxObject.position += Vector3.up * (_bounceCurve.Evaluate(_animationTimer) * _bounceHeight + _heightOffset);
                break;
            }
        }

        // Progress moves from 0 to 1 over _animationLength seconds, then holds at 1.
        _animationTimer = Mathf.MoveTowards(_animationTimer, 1, Time.deltaTime / _animationLength);
        _boxObject.localRotation = Quaternion.Euler(Mathf.Lerp(0, _spinAmount, _lateralMotionCurve.Evaluate(_animationTimer)), 0, 0);
    }
}
