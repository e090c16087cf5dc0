/*
 * Expanding ring centred on this object. Start builds _ringColliderPointCount child capsule
 * colliders under _ringCollidersParent, each with a Decibel_PulseRingSegment. Each Update grows
 * _currentRadius at _growSpeed and redraws the LineRenderer as a circle of that radius. It also
 * spaces the capsules around that circle and sizes them to its circumference. The colliders are
 * active only while the radius is at least 1 and below _maxRadius.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Decibel_PulseRing : MonoBehaviour
{
    [SerializeField] private LineRenderer _lineRenderer;
    [SerializeField] private int _lineRendererPointCount;
    [SerializeField] private int _ringColliderPointCount;
    [SerializeField] private Transform _ringCollidersParent;
    [SerializeField] private float _maxRadius;
    [SerializeField] private float _secondaryRadius;
    [SerializeField] private float _growSpeed;
    [SerializeField] private AnimationCurve _secondaryRadiusCurve;

    /// <summary>
    /// Starts below 1, so the colliders stay off until the ring has grown.
    /// </summary>
    private float _currentRadius = 0.25f;
    private List<Vector3> _ringColliderPoints = new List<Vector3>();
    private List<Vector3> _lineRendererPoints = new List<Vector3>();
    private List<CapsuleCollider> _ringColliders = new List<CapsuleCollider>();

    private void Awake()
    {
        // Keeps the segment colliders inactive from the start, before Update first decides.
        _ringCollidersParent.gameObject.SetActive(false);
    }
    private void Start()
    {
        _lineRenderer.positionCount = _lineRendererPointCount;
        _lineRenderer.startWidth = _secondaryRadius;
        _lineRenderer.endWidth = _secondaryRadius;

        for (int i = 0; i < _ringColliderPointCount; i++)
        {
            GameObject ringCollider = new GameObject("RingCollider");
            ringCollider.transform.parent = _ringCollidersParent;
            ringCollider.transform.localPosition = Vector3.zero;
            ringCollider.layer = LayerMask.NameToLayer("Trigger");

            ringCollider.AddComponent<Decibel_PulseRingSegment>();
            _ringColliders.Add(ringCollider.AddComponent<CapsuleCollider>());
            // Direction 0 lays each capsule along its local X axis.
            _ringColliders[i].direction = 0;
            _ringColliders[i].radius = _secondaryRadius * 0.25f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Targets just past _maxRadius so that the radius can reach it and the colliders switch
        // off; MoveTowards stops at the target, so the ring never grows beyond it.
        _currentRadius = Mathf.MoveTowards(_currentRadius, _maxRadius + 0.01f, Time.deltaTime * _growSpeed);

        if (_currentRadius >= _maxRadius || _currentRadius < 1)
        {
            _ringCollidersParent.gameObject.SetActive(false);
        }
        else
        {
            _ringCollidersParent.gameObject.SetActive(true);
        }

        _lineRendererPoints.Clear();
        _ringColliderPoints.Clear();

        // The width follows growth progress: at radius 5 of a maximum 10, the curve is read at
        // 0.5.
        float newRadius = _secondaryRadius * _secondaryRadiusCurve.Evaluate(_currentRadius / _maxRadius);
        _lineRenderer.startWidth = newRadius;
        _lineRenderer.endWidth = newRadius;

        for (int i = 0; i < _lineRendererPointCount; i++)
        {
            float angle = ExtraMath.Map(i, 0, _lineRendererPointCount, 0, Mathf.PI * 2);
            _lineRendererPoints.Add(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * _currentRadius + transform.position);
        }

        _lineRenderer.SetPositions(_lineRendererPoints.ToArray());

        for (int i = 0; i < _ringColliderPointCount; i++)
        {
            float angle = ExtraMath.Map(i, 0, _ringColliderPointCount, 0, Mathf.PI * 2);
            _ringColliderPoints.Add(new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * _currentRadius + transform.position);
        }

        for (int i = 0; i < _ringColliderPointCount; i++)
        {
            _ringColliders[i].transform.position = _ringColliderPoints[i];
            _ringColliders[i].transform.rotation = Quaternion.Euler(0, ExtraMath.Map(i, 0, _ringColliderPointCount, 450, 90), 0);
            // Each capsule spans its share of the circumference plus 20%, so neighbours overlap:
            // radius 5 and 20 colliders give 2π·5 / 20 ≈ 1.571, and times 1.2 that is ≈ 1.885.
            _ringColliders[i].height = ((Mathf.PI * 2 * _currentRadius) / _ringColliderPointCount) * 1.2f;
        }
    }
}
