/*
 * Orbits the camera around a pivot whose horizontal position stays fixed, turning it so the view
 * lines up with the player's bearing from the pivot. When it gains priority, it snaps the pivot
 * height and yaw to the player at once. Each physics step it smooths the yaw toward that bearing
 * and eases the pivot's height toward the player's. It can also push the camera back so it stays a
 * set distance beyond the player.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// This camera mode is a pivot of sorts.
/// </summary>
public class CamBehav_PivotAround : CamBehav_Static
{
	[SerializeField] private bool _lateralFollow;
	[SerializeField] private float _distanceFromPlayer;
	[SerializeField] private bool _ignoreHeight;
	
	private Vector3 _pivotPositionVelocity;
	private float _pivotRotationVelocity;

	private float _currentPivotRotation;

	protected override void OnGainPriority(CameraBehaviour previousBehaviour)
	{
		Vector3 newPosition = _parentActor.transform.position;
		
		if (_ignoreHeight)
		{
			newPosition.y = _pivot.position.y;
		}
		
		// Only the height can change, because x and z are copied back from the pivot; with
		// _ignoreHeight the pivot keeps its own height too.
		newPosition.x = _pivot.position.x;
		newPosition.z = _pivot.position.z;
		_pivot.position = newPosition;
		_pivotPositionVelocity = Vector3.zero;
		
		var v1 = _parentActor.transform.position.XZ();
		var v2 = _pivot.position.XZ();
		var v3 = v1 - v2;

		// Yaw is the bearing from the pivot to the player, turned by 180 degrees.
		_currentPivotRotation = v3.AngleInDegrees() + 180f;
		_pivotRotationVelocity = 0f;

		base.OnGainPriority(previousBehaviour);
	}

	public override void FixedUpdateBehaviour()
	{
		base.FixedUpdateBehaviour();

		if (_parentActor != null)
		{
			var v1 = _parentActor.transform.position.XZ();
			var v2 = _pivot.position.XZ();
			var v3 = v1 - v2;

			var targetPivotRotation = v3.AngleInDegrees() + 180f;
			
			// The yaw angle is smoothed over 0.05 seconds, while the pivot height below is
			// smoothed over 0.1 seconds.
			_currentPivotRotation = Mathf.SmoothDampAngle(_currentPivotRotation, targetPivotRotation, ref _pivotRotationVelocity, 0.05f, Mathf.Infinity, Time.fixedDeltaTime);

			Vector3 newPosition = _parentActor.transform.position;
            
			if (_ignoreHeight)
			{
				newPosition.y = _pivot.position.y;
			}
			
			newPosition.x = _pivot.position.x;
			newPosition.z = _pivot.position.z;

			_pivot.position = Vector3.SmoothDamp(_pivot.position, newPosition, ref _pivotPositionVelocity, 0.1f, Mathf.Infinity, Time.fixedDeltaTime);

			Vector3 yawRotation = _yawRotator.rotation.eulerAngles;
			yawRotation.y = _currentPivotRotation;
			_yawRotator.rotation = Quaternion.Euler(yawRotation);

			if (_lateralFollow)
			{
				Vector3 rollPosition = _rollRotator.localPosition;
				// The camera is pushed back by the horizontal distance from the yaw rotator to the
				// player plus _distanceFromPlayer; for example, 6 plus 3 gives a roll z of -9.
				rollPosition.z = -((_yawRotator.transform.position - _parentActor.transform.position).XZ().magnitude + _distanceFromPlayer);
				_rollRotator.localPosition = rollPosition;
			}
		}
	}
}
