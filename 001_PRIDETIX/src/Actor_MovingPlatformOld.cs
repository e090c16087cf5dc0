/*
 * Carries an actor along with a MovingPlatform it is standing on by feeding the platform's motion
 * into Actor_MovementOld. Two additive sources, one lateral and one vertical, are registered in
 * Start. Each update, an overlap test finds a platform, and the sources either get the platform's
 * per-second motion or are destroyed while off a platform and recreated on the next contact.
 */
using UnityEngine;

public class Actor_MovingPlatformOld : ActorBehaviour
{
    [SerializeField]
    private CharacterController _characterController;

    private const float _skinWidth = 0.1f;

    private MovementSource _movementSourceLateral;

    private MovementSource _movementSourceVertical;

    private MovingPlatform _currentPlatform;

    private void Start()
    {
        _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.MovingPlatform, MovementSource.MotionType.Additive, "MovingPlatform, Lateral");
        _movementSourceVertical = new MovementSource(Vector3.zero, null, MovementPriorityLevel.MovingPlatform, MovementSource.MotionType.Additive, "MovingPlatform, Vertical");
        // Without Actor_MovementOld the sources are never registered, and UpdateBehaviour returns
        // early.
        if (actor.GetBehaviour<Actor_MovementOld>() != null)
        {
            actor.GetBehaviour<Actor_MovementOld>().lateralMovementGroup.AddMovementSource(_movementSourceLateral);
            actor.GetBehaviour<Actor_MovementOld>().verticalMovementGroup.AddMovementSource(_movementSourceVertical);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();
        if (actor.GetBehaviour<Actor_MovementOld>() == null)
        {
            return;
        }
        float absScaleComp = _characterController.radius;
        // A capsule from the feet to one unit up with radius 0.6 finds Ground colliders, and the
        // first one with a MovingPlatform is used.
        Collider[] overlaps = Physics.OverlapCapsule(base.transform.position, base.transform.position + Vector3.up, 0.6f, 1 << LayerMask.NameToLayer("Ground"));
        _currentPlatform = null;
        foreach (Collider col in overlaps)
        {
            if (col.GetComponent<MovingPlatform>())
            {
                _currentPlatform = col.GetComponent<MovingPlatform>();
                // The sources are null after leaving a platform, so they are rebuilt and
                // registered again here.
                if (_movementSourceLateral == null)
                {
                    _movementSourceLateral = new MovementSource(Vector3.zero, null, MovementPriorityLevel.MovingPlatform, MovementSource.MotionType.Additive, "MovingPlatform, Lateral");
                    _movementSourceVertical = new MovementSource(Vector3.zero, null, MovementPriorityLevel.MovingPlatform, MovementSource.MotionType.Additive, "MovingPlatform, Vertical");
                    actor.GetBehaviour<Actor_MovementOld>().lateralMovementGroup.AddMovementSource(_movementSourceLateral);
                    actor.GetBehaviour<Actor_MovementOld>().verticalMovementGroup.AddMovementSource(_movementSourceVertical);
                }
                break;
            }
        }
        if (_movementSourceLateral != null)
        {
            if (_currentPlatform != null)
            {
                // Platform velocity is divided by Time.deltaTime, which treats it as a per-frame
                // offset. For (0.05,0.02,0) at 0.02 s this gives (2.5,1,0) per second, split into
                // lateral (2.5,0,0) and vertical (0,1,0).
                _movementSourceLateral.movement = _currentPlatform.velocity / Time.deltaTime;
                _movementSourceLateral.movement.y = 0;

                _movementSourceVertical.movement = _currentPlatform.velocity / Time.deltaTime;
                _movementSourceVertical.movement.x = 0;
                _movementSourceVertical.movement.z = 0;

                if (actor.GetBehaviour<Actor_MovementOld>().grounded) {

                    // When grounded, fall speed is set to the platform's vertical rate, which is 1
                    // in the example above, so the actor's gravity velocity matches the platform's
                    // vertical motion.
                    actor.GetBehaviour<Actor_MovementOld>().SetFallSpeed((_currentPlatform.velocity.y / Time.deltaTime));
                }

            }
            else
            {
                _movementSourceLateral.Destroy();
                _movementSourceLateral = null;
                _movementSourceVertical.Destroy();
                _movementSourceVertical = null;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
    }
}
