/*
 * Translates free-running, sniffing and roaring events into animator triggers under the Rath/
 * prefix. AssignActorReferences looks up each sibling behaviour and subscribes handlers only for
 * those present, so an actor without, for example, Actor_Roar never fires the roar triggers. Each
 * handler sets one trigger and leaves the transitions to the animator controller.
 */
using UnityEngine;

public class Actor_Animation_Rath : Actor_Animation_Fighter
{
    Actor_FreeRunning _freeRunning;
    Actor_Sniff _sniff;
    Actor_Roar _roar;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _freeRunning = GetBehaviour<Actor_FreeRunning>();
        _sniff = GetBehaviour<Actor_Sniff>();
        _roar = GetBehaviour<Actor_Roar>();

        if (_sniff != null)
        {
            _sniff.sniffEvent.AddListener(SniffReceived);
            _sniff.digEvent.AddListener(DigReceived);
        }

        if (_freeRunning != null)
        {
            _freeRunning.beginMoveToElementEvent.AddListener(MoveToElementReceived);
            _freeRunning.jumpOffElementEvent.AddListener(JumpOffElementReceived);
            _freeRunning.arriveAtElementEvent.AddListener(ArriveAtElementReceived);
            _freeRunning.dropEvent.AddListener(DropReceived);
        }

        if(_roar != null)
        {
            _roar.roarEvent.AddListener(RoarReceived);
            _roar.cancelRoarEvent.AddListener(CancelRoarReceived);
        }
    }

    /// <summary>
    /// The element type picks the jump trigger. An element matching none of the three types sets no
    /// trigger.
    /// </summary>
    void MoveToElementReceived(FreeRunElement freeRunElement)
    {
        if(freeRunElement is FreeRun_WallPoint)
        {
            _animator.SetTrigger("Rath/PointJump");
        }
        else if (freeRunElement is FreeRun_BalancePole)
        {
            _animator.SetTrigger("Rath/BalancePoleJump");
        }
        else if(freeRunElement is FreeRun_SwingPole)
        {
            _animator.SetTrigger("Rath/SwingPoleJump");
        }
    }

    /// <summary>
    /// Uses the same jump triggers as moving onto an element, plus Drop when leaving a landing
    /// point.
    /// </summary>
    void JumpOffElementReceived(FreeRunElement freeRunElement)
    {
        if (freeRunElement is FreeRun_WallPoint)
        {
            _animator.SetTrigger("Rath/PointJump");
        }else if (freeRunElement is FreeRun_BalancePole)
        {
            _animator.SetTrigger("Rath/BalancePoleJump");
        }
        else if (freeRunElement is FreeRun_SwingPole)
        {
            _animator.SetTrigger("Rath/SwingPoleJump");
        }
        else if (freeRunElement is FreeRun_LandingPoint)
        {
            _animator.SetTrigger("Rath/Drop");
        }
    }

    /// <summary>
    /// The landing triggers mirror the jump ones. Arriving at a landing point, or at any other
    /// element type, sets nothing.
    /// </summary>
    void ArriveAtElementReceived(FreeRunElement freeRunElement)
    {
        if (freeRunElement is FreeRun_WallPoint)
        {
            _animator.SetTrigger("Rath/PointLand");
        }
        else if (freeRunElement is FreeRun_BalancePole)
        {
            _animator.SetTrigger("Rath/BalancePoleLand");
        }
        else if (freeRunElement is FreeRun_SwingPole)
        {
            _animator.SetTrigger("Rath/SwingPoleLand");
        }
    }

    /// <summary>
    /// Drop fires whatever element is passed in.
    /// </summary>
    void DropReceived(FreeRunElement freeRunElement)
    {
        _animator.SetTrigger("Rath/Drop");
    }

    void SniffReceived()
    {
        _animator.SetTrigger("Rath/Sniff");
    }

    void DigReceived()
    {
        _animator.SetTrigger("Rath/Dig");
    }

    void RoarReceived()
    {
        _animator.SetTrigger("Rath/Roar");
    }

    void CancelRoarReceived()
    {
        _animator.SetTrigger("Rath/CancelRoar");
    }
}
