/*
 * Tilts a flying enemy's animated model toward its direction of travel, on top of the normal enemy
 * animation, which runs first.
 */
using UnityEngine;

public class Actor_Animation_EnemyFlying : Actor_Animation_Enemy
{
    [SerializeField] float _tiltAmount = 0f;

    Vector3 _currentTilt;
    float _tiltVelocityX;
    float _tiltVelocityZ;

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        Vector3 finalVelocity = _movement.movementGroup.GetFinalMovement();
        finalVelocity = transform.InverseTransformDirection(finalVelocity);

        // Forward speed in local space drives pitch and sideways speed drives roll, each clamped
        // to ±10 before scaling; with _tiltAmount 2 and a forward speed of 15 the pitch target is
        // 20 degrees, eased over about 0.05 s in unscaled time.
        _currentTilt.x = Mathf.SmoothDampAngle(_currentTilt.x, Mathf.Clamp(finalVelocity.z, -10f, 10f) * _tiltAmount, ref _tiltVelocityX, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
        _currentTilt.z = Mathf.SmoothDampAngle(_currentTilt.z, Mathf.Clamp(finalVelocity.x, -10f, 10f) * -_tiltAmount, ref _tiltVelocityZ, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);

        // Applied to the Animator's transform, so the actor root's rotation is untouched.
        _animator.transform.localRotation = Quaternion.Euler(_currentTilt);
    }
}
