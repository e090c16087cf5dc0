/*
 * Each LateUpdate, ray-casts down under each foot onto the Ground layer, moves that foot's IK goal
 * toward the hit height and tilts it to the surface. It then runs the IK solve and lowers the root
 * on sloped ground.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class IKController : MonoBehaviour
{
    [SerializeField] IK _ik = null;
    [SerializeField] Transform _root = null;
    [SerializeField] Transform[] _feet = null;
    [SerializeField] Transform[] _goalPositions = null;
    [SerializeField] float _footHeightOffset = 0.0f;

    public void FootDown( int foot )
    {

    }

    private void LateUpdate()
    {
        for( int i = 0; i < _feet.Length; i++ )
        {
            Transform currentFoot = _feet[i];
            Transform goalPosition = _goalPositions[i];

            // Casts from one unit above the foot for up to 10 units; a foot with no hit keeps last
            // frame's goal.
            if( Physics.Raycast( currentFoot.position + Vector3.up , Vector3.down , out RaycastHit hitInfo , 10.0f , 1 << LayerMask.NameToLayer( "Ground" ) ) )
            {
                float diff = hitInfo.point.y - transform.position.y;
                Vector3 newPosition = currentFoot.position;

                // The blend weight, clamped to 0..1, scales both the height shift and the turn
                // toward the surface.
                float blend = Mathf.Clamp01( ExtraMath.Map( currentFoot.position.y - transform.position.y - _footHeightOffset , 0.0f , 1.0f , 1.0f , 0.0f ) );
                newPosition.y += diff * blend;

                goalPosition.position = newPosition;

                Quaternion newRotation = Quaternion.LookRotation( hitInfo.normal , transform.forward );
                newRotation *= Quaternion.Euler( 0.0f , -90.0f , 0.0f );

                goalPosition.rotation = Quaternion.Slerp( currentFoot.rotation , newRotation , blend );
            }
        }

        // Goals are set before this call, so the solve uses this frame's targets.
        _ik.UpdateIK();

        if( Physics.Raycast( _root.position + Vector3.up , Vector3.down , out RaycastHit rootInfo , 10.0f , 1 << LayerMask.NameToLayer( "Ground" ) ) )
        {
            float rootOffset = ExtraMath.Map( Vector3.Angle( Vector3.up , rootInfo.normal ) , 0.0f , 60.0f , 0.0f , -0.35f );
            // Keeps the root offset between 0 and -0.35, so the root only moves down.
            rootOffset = Mathf.Clamp( rootOffset , -0.35f , 0.0f );
            _root.localPosition = new Vector3( 0.0f , rootOffset , 0.0f );
        }
    }
}
