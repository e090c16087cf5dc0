/*
 * Extends the player movement control with a super speed mode read from Actor_SuperSpeed. While
 * that state is anything but None, the base update still runs, and its user-input movement is then
 * replaced by the camera's forward times the amount given to SetSuperSpeedAmount. In that mode yaw
 * is also forced to face the camera's forward instead of following the stick.
 */
using UnityEngine;

public class Actor_PlayerMovementControlOld_XLR8 : Actor_PlayerMovementControlOld
{
    /// <summary>
    /// Starts at 0, so an active super speed produces no user-input movement until
    /// SetSuperSpeedAmount is called.
    /// </summary>
    private float _superSpeedAmount = 0f;

    private Actor_SuperSpeed _superSpeed;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _superSpeed = GetBehaviour<Actor_SuperSpeed>();
    }

    public override void UpdateBehaviour()
    {
        // Base update runs once every frame; an active super speed then overrides its movement.
        base.UpdateBehaviour();

        if (_superSpeed != null && _superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None)
        {
            Vector3 cameraDirection = _cameraYawRotator != null ? _cameraYawRotator.forward : Vector3.forward;
            // On ground, the y of the forward projected onto the ground plane replaces the
            // forward's y, so the dash follows slopes.
            Vector3 shiftYMovement = Vector3.ProjectOnPlane(cameraDirection, _movement.groundNormal);

            if (_movement.grounded)
            {
                cameraDirection.y = shiftYMovement.y;
            }

            _userInputMovement.movement = cameraDirection * _superSpeedAmount;
        }
    }

    protected override void YawRotation()
    {
        if (_superSpeed != null && _superSpeed.superSpeedState != Actor_SuperSpeed.SuperSpeedState.None)
        {
            // Without a camera rotator this stays +z, giving yaw 0.
            Vector3 movement = Vector3.forward;

            if (_cameraYawRotator != null)
            {
                movement = _cameraYawRotator.TransformDirection(movement);
            }
            _userInputRotation.rotation = Mathf.Atan2(movement.x, movement.z) * Mathf.Rad2Deg;
        }
        else
        {
            base.YawRotation();
        }
    }

    public void SetSuperSpeedAmount(float speed)
    {
        _superSpeedAmount = speed;
    }
}
