using UnityEngine;

/// <summary>
/// A platform moved by something else. Each physics step it records how far it moved and turned
/// (degrees) since the last step, so riders can be carried along.
/// </summary>
public class MovingPlatform : MonoBehaviour
{
    private Vector3 _lastPosition;
    private Vector3 _lastEulerAngles;

    public Vector3 velocity { get; private set; }
    public Vector3 angularVelocity { get; private set; }

    private void Awake()
    {
        _lastPosition = transform.position;
        _lastEulerAngles = transform.eulerAngles;
    }

    private void FixedUpdate()
    {
        Vector3 eulerAngles = transform.eulerAngles;
        velocity = transform.position - _lastPosition;
        angularVelocity = new Vector3(Mathf.DeltaAngle(_lastEulerAngles.x, eulerAngles.x), Mathf.DeltaAngle(_lastEulerAngles.y, eulerAngles.y), Mathf.DeltaAngle(_lastEulerAngles.z, eulerAngles.z));
        _lastPosition = transform.position;
        _lastEulerAngles = eulerAngles;
    }
}
