/*
 * A variant of the simple movement with no gravity or falling. The combined movement, vertical
 * part included, goes straight to the CharacterController, and its size sets the speed type to Run
 * or Idle.
 */
using UnityEngine;

public class Actor_Movement_Hex : Actor_MovementSimple
{
    private Actor_EnemyAI_Hex _enemyAI;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _enemyAI = GetBehaviour<Actor_EnemyAI_Hex>();
    }

    protected override void ApplyFinalMovement()
    {
        Vector3 finalMovement = movementGroup.GetFinalMovement();
        _currentGravity = 0f;
        _currentFallSpeed = 0f;

        if (CanMove())
        {
            // A movement vector shorter than 0.1 counts as Idle.
            if (finalMovement.magnitude > 0.1f)
                SetMovementSpeedType(MovementSpeedType.Run);
            else
                SetMovementSpeedType(MovementSpeedType.Idle);

            _characterController.Move(finalMovement * Time.deltaTime);
        }
        else
            SetMovementSpeedType(MovementSpeedType.Idle);
    }

    public override bool IsGrounded()
    {
        return false;
    }

    protected override void CheckOnSlope()
    {
        onSlope = false;
    }
}
