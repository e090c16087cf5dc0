/*
 * Bends a thigh, calf and foot chain by a vertical height offset. The thigh and calf turn in
 * opposite directions around a horizontal axis perpendicular to forward, by angles scaled by
 * _angleAmount and the segment length ratio, then clamped. The foot keeps its world rotation and
 * then tilts to follow sloped ground.
 */
using UnityEngine;

public class FootIK : MonoBehaviour
{
    [SerializeField] Transform _thigh = null;
    [SerializeField] Transform _calf = null;
    [SerializeField] Transform _foot = null;
    [SerializeField] float _angleAmount = 0.0f;

    public Transform thigh { get { return _thigh; } }
    public Transform calf { get { return _calf; } }
    public Transform foot { get { return _foot; } }

    public void Solve( float heightOffset , Vector3 forward , Vector3 groundNormal )
    {
        // The axis the leg bends around is perpendicular to forward in the horizontal plane.
        Vector3 rotationReference = Vector3.Cross( Vector3.up , forward );
        Quaternion cachedRotation = _foot.transform.rotation;
        Vector3 raycastPosition = _foot.transform.position;
        raycastPosition.y += heightOffset;

        float legLength = Vector3.Distance( _thigh.transform.position , _calf.transform.position );
        // Ratio of calf-to-foot length over thigh-to-calf length. With equal segments it is 1, so
        // heightOffset 0.1 and _angleAmount 100 give a thigh turn of -10 degrees and a calf turn
        // of 20.
        float otherLength = Vector3.Distance( _calf.transform.position , _foot.transform.position ) / legLength;

        float thighRotationAmount = -heightOffset * otherLength * _angleAmount;
        thighRotationAmount = Mathf.Clamp( thighRotationAmount , -45.0f , 45.0f );
        // RotateAround adds to the bone's current pose, so the result depends on the pose the leg
        // holds when Solve runs.
        _thigh.RotateAround( _thigh.transform.position , rotationReference , thighRotationAmount );

        float calfRotationAmount = heightOffset * 2.0f / otherLength * _angleAmount;
        calfRotationAmount = Mathf.Clamp( calfRotationAmount , -80.0f , 80.0f );
        _calf.RotateAround( _calf.transform.position , rotationReference , calfRotationAmount );

        // Restores the foot's world rotation captured before the thigh and calf turned, so the
        // foot does not inherit their bend.
        _foot.rotation = cachedRotation;

        if( Vector3.Angle( groundNormal , Vector3.up ) > 0.1f )
        {
            float value = Vector3.SignedAngle( forward , Vector3.ProjectOnPlane( forward , groundNormal ) , rotationReference );
            _foot.RotateAround( _foot.transform.position , rotationReference , value );
        }
    }

    private void OnDrawGizmos()
    {
        float legLength = Vector3.Distance( _thigh.transform.position , _calf.transform.position );
        float otherLength = Vector3.Distance( _calf.transform.position , _foot.transform.position );

        Gizmos.color = Color.red;
        // Draws each segment from its joint along the negative local right axis, at the segment's
        // current length: red for the thigh, green for the calf.
        Gizmos.DrawLine( _thigh.position , _thigh.position - _thigh.right * legLength );
        Gizmos.color = Color.green;
        Gizmos.DrawLine( _calf.position , _calf.position - _calf.right * otherLength );
    }
}
