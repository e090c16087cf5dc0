/*
 * Drives a boss whose behaviour depends on a stage that outside code sets through SetStage. In the
 * traversal, shield and stairs stages it only faces its target and idles, and it moves only when a
 * caller uses MoveToPoint. In the debug and fight stages it repeatedly either moves to a random
 * combat-zone point or attacks with a random move from that stage's list. A move follows a
 * straight line from the start point at a speed override, teleports onto the exact target, pauses
 * half a second and then runs an optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common;

public class Actor_EnemyAI_Hex : Actor_EnemyAI_Base
{
    public enum HexStage
    {
        Stage0_Debug,
        Stage1_Traversal,
        Stage1_Fight,
        Stage2_InShield,
        Stage2_Fight,
        Stage3_Stairs,
        Stage3_Fight_A,
        Stage3_Fight_B,
        Stage3_Fight_C
    }

    public HexStage stage
    {
        get;
        private set;
    }

    [SerializeField] private List<Attack> _debugAttacks;
    [SerializeField] private List<Attack> _stage1Attacks;
    [SerializeField] private List<Attack> _stage2Attacks;
    [SerializeField] private List<Attack> _stage3aAttacks;
    [SerializeField] private List<Attack> _stage3bAttacks;
    [SerializeField] private List<Attack> _stage3cAttacks;

    [SerializeField] private List<Transform> _points;
    private int _mostRecentPoint;

    /// <summary>
    /// The speed for the current move; it is reset to _runSpeed once a move finishes, so later
    /// moves without an override use the normal speed.
    /// </summary>
    private float _moveSpeedOverride;
    private Actor_Movement_Hex _movementHex;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movementHex = GetBehaviour<Actor_Movement_Hex>();
    }

    /// <summary>
    /// Hands a fresh idle state to ChangeState, so the new stage takes effect after that state's
    /// one-second idle.
    /// </summary>
    public void SetStage(HexStage hexStage)
    {
        stage = hexStage;
        ChangeState(State_Chilling());
    }

    public void MoveToPoint(Vector3 point, System.Action actionWhenDone)
    {
        MoveToPoint(point, actionWhenDone, _runSpeed);
    }
    public void MoveToPoint(Vector3 point, System.Action actionWhenDone, float speedOverride)
    {
        Debug.Log("Moving To Point: " + point.ToString() + " Action: " + (actionWhenDone != null ? actionWhenDone.ToString() : "null"));
        _moveSpeedOverride = speedOverride;
        // The callback runs once the move and its half-second pause have finished.
        ChangeState(State_MovingToPoint(point, actionWhenDone));
    }

    public void SetCombatZonePoints(List<Transform> points)
    {
        _points = points;
    }

    /// <summary>
    /// Stages without an attack list, such as traversal, get null, and State_Attacking then goes
    /// straight back to idling.
    /// </summary>
    private Attack ChooseAttack()
    {
        if (stage == HexStage.Stage0_Debug)
        {
            return _debugAttacks.Random();
        }
        else if (stage == HexStage.Stage1_Fight)
        {
            return _stage1Attacks.Random();
        }
        else if (stage == HexStage.Stage2_Fight)
        {
            return _stage2Attacks.Random();
        }
        else if (stage == HexStage.Stage3_Fight_A)
        {
            return _stage3aAttacks.Random();
        }
        else if (stage == HexStage.Stage3_Fight_B)
        {
            return _stage3bAttacks.Random();
        }
        else if (stage == HexStage.Stage3_Fight_C)
        {
            return _stage3cAttacks.Random();
        }
        return null;
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        _moveSpeedOverride = _runSpeed;
        SetStage(HexStage.Stage1_Traversal);
    }

    private IEnumerator State_Chilling()
    {
        float timer = 0f;
        while (timer < 1f)
        {
            _targetRotation = _angleToTarget;
            _targetMoveDirection = Vector3.zero;
            timer += Time.deltaTime;
            yield return 0f;
        }

        // Non-combat stages keep idling one second at a time; only the fight and debug stages
        // choose between moving (about two times in three) and attacking.
        if (stage == HexStage.Stage1_Traversal || stage == HexStage.Stage2_InShield || stage == HexStage.Stage3_Stairs)
        {
            ChangeState(State_Chilling());
        }
        else
        {
            if (Random.value < .666f)
            {
                ChangeState(State_MovingToPoint(ChooseTargetPoint(), null));
            }
            else
            {
                ChangeState(State_Attacking());
            }
        }
    }

    private IEnumerator State_MovingToPoint(Vector3 targetPoint, System.Action actionWhenDone)
    {
        float timer = 0f;
        float distance = Vector3.Distance(transform.position, targetPoint);
        Vector3 startPoint = actor.transform.position;
        _targetRotation = (targetPoint - actor.transform.position).XZ().AngleInDegrees();
        while (timer < 1f)
        {
            // The direction is fixed from the start point, so the boss follows a straight line to
            // the target.
            _targetMoveDirection = ((targetPoint - startPoint)).normalized * _moveSpeedOverride;
            // Dividing by the distance and multiplying by the speed makes the timer reach 1 after
            // distance divided by speed seconds, so 10 units at speed 5 take 2 s. With a positive
            // speed, a zero distance makes the step infinite, and the loop ends after one frame.
            timer += Time.deltaTime / distance * _moveSpeedOverride;

            yield return 0f;
        }

        // Snaps onto the exact target, closing any gap left by the per-frame steps.
        _movementHex.characterController.Teleport(targetPoint);

        _moveSpeedOverride = _runSpeed;
        timer = 0f;
        while (timer < 1f)
        {
            _targetMoveDirection = Vector3.zero;
            _targetRotation = _angleToTarget;
            timer += Time.deltaTime / .5f;
            yield return 0f;
        }
        // Moves chosen by the idle state pass null here, so no callback runs for them.
        if (actionWhenDone != null) actionWhenDone();


        if (stage == HexStage.Stage1_Traversal || stage == HexStage.Stage2_InShield || stage == HexStage.Stage3_Stairs)
        {
            ChangeState(State_Chilling());
        }
        else
        {
            // In fight stages, arriving at a point always leads into an attack.
            ChangeState(State_Attacking());
        }
    }

    private Vector3 ChooseTargetPoint()
    {
        // With no combat-zone points, the boss "moves" to the spot where it already stands.
        if (_points.Count > 0)
        {
            int random = Random.Range(0, _points.Count);

            return _points[random].position;
        }
        return actor.transform.position;
    }

    private IEnumerator State_Attacking()
    {
        Attack currentAttack = ChooseAttack();
        if (currentAttack != null)
        {
            _targetMoveDirection = Vector3.zero;
            _attack.TryAttack(currentAttack);
            // Gives the attack a frame to begin before attacking is polled.
            yield return 0f;
            yield return new WaitWhile(() => _attack.attacking);
        }
        ChangeState(State_Chilling());
    }

}
