/*
 * Applies a two-bone solve to two legs, blending thigh, calf and foot rotations from their
 * animated pose toward a goal transform by a per-leg weight. LateUpdate runs it when _autoIK is
 * set; otherwise a caller such as IKController invokes UpdateIK after placing the goals.
 */
using UnityEngine;

public class IK : MonoBehaviour
{
    [SerializeField] bool _autoIK = false;
    [SerializeField] Animator _animator = null;
    [SerializeField] Transform[] _thighs = null;
    [SerializeField] Transform[] _calves = null;
    [SerializeField] Transform[] _feet = null;
    [SerializeField] Transform[] _goalPositions = null;
    [SerializeField] Transform[] _poleVectors = null;
    [SerializeField] float[] _ikAmounts = null;

    void LateUpdate()
    {
        if( _autoIK )
        {
            UpdateIK();
        }
    }

    public void UpdateIK()
    {
        // Always solves exactly two legs, so each array needs at least two entries.
        for( int i = 0; i < 2; i++ )
        {
            SolveIK( _thighs[i] , _calves[i] , _feet[i] , _goalPositions[i] , _poleVectors[i] , _ikAmounts[i] );
        }
    }

    void SolveIK( Transform thigh , Transform calf , Transform foot , Transform goalPosition , Transform poleVector , float ikAmount )
    {
        float upperLength = Vector3.Distance( thigh.position , calf.position );
        float lowerLength = Vector3.Distance( calf.position , foot.position );
        float distance = Vector3.Distance( goalPosition.position , thigh.position );

        Quaternion lastCalf = Quaternion.identity;
        Quaternion lastThigh = Quaternion.identity;

        // Aims the thigh's forward axis at the goal, with its up axis toward the pole target.
        lastThigh.SetLookRotation( ( goalPosition.position - thigh.position ).normalized , ( poleVector.position - thigh.position ).normalized );

        // When the goal is farther than both segments together or closer than their difference,
        // the calf offset keeps only the fixed -270 degree yaw.
        if( ( Mathf.Abs( upperLength - lowerLength ) > distance ) || ( Mathf.Abs( upperLength + lowerLength ) < distance ) )
        {
            lastCalf.eulerAngles = new Vector3( 0.0f , -270.0f , 0.0f );
        }
        else
        {
            float cosValueFoot = ( ( upperLength * upperLength ) + ( lowerLength * lowerLength ) - ( distance * distance ) ) / ( 2.0f * upperLength * lowerLength );
            float asinValueFoot = Mathf.Asin( cosValueFoot );

            // With both segments 1 long and the goal 1 away, the ratio is 0.5, Asin gives 30
            // degrees, and the z angle becomes -60.
            float cosValueThigh = ( ( distance * distance ) + ( upperLength * upperLength ) - ( lowerLength * lowerLength ) ) / ( 2.0f * distance * upperLength );
            float asinValueThigh = Mathf.Asin( cosValueThigh );

            lastCalf.eulerAngles = new Vector3( 0.0f , -270.0f , asinValueThigh * Mathf.Rad2Deg - 90.0f );
        }

        // An ikAmount of 0 keeps the animated rotation and 1 takes the solved one.
        thigh.rotation = Quaternion.Slerp( thigh.rotation , lastThigh * lastCalf , ikAmount );
        calf.rotation = Quaternion.Slerp( calf.rotation , Quaternion.LookRotation( goalPosition.position - calf.position , poleVector.position - calf.position ) * Quaternion.Euler( 0.0f , 90.0f , 0.0f ) , ikAmount );
        foot.rotation = Quaternion.Slerp( foot.rotation , goalPosition.rotation , ikAmount );
    }
}
