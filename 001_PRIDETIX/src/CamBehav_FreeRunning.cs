/*
 * Behaves like the static camera, except that each physics step its yaw comes from the actor's
 * free-running behaviour.
 */
using UnityEngine;

public class CamBehav_FreeRunning : CamBehav_Static
{
	private Actor_FreeRunning _freeRunning;
	
	public override void Initialize(Actor parentActor)
	{
		base.Initialize(parentActor);
		_freeRunning = parentActor.GetBehaviour<Actor_FreeRunning>();
	}
	
	public override void FixedUpdateBehaviour()
	{
		base.FixedUpdateBehaviour();
		// This runs after the base update, so this yaw replaces the base one.
		_yawRotator.rotation = Quaternion.Euler(0, _freeRunning.currentCameraRotation, 0);
	}
}
