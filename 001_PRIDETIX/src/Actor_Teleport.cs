/*
 * Moves an actor to a position and yaw, either directly or by firing the global teleport-to-object
 * event with a detached beacon, which every instance that registered its listeners receives. A
 * coroutine does the move, and the _teleportRoutine guard lets only one run at a time. It disables
 * the character controller, places the transform and rigidbody, freezes gravity, and aligns input
 * and camera. It then waits for region loading to finish before restoring physics and clearing
 * teleporting.
 */
using UnityEngine;
using System.Collections;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.OpenWorld;
using RegionLoading = PRIDETIX.OpenWorld.RegionLoading;
using PRIDETIX.OpenWorld.RegionLoading;

public class Actor_Teleport : ActorBehaviour
{
    #region Editor Fields
    [SerializeField]
    private RegionAgent _regionAgent;
    [SerializeField]
    private Transform _teleportBeacon;
    [SerializeField]
    private CamBehav_PlayerNew _cameraBehaviour;
    #endregion

    #region Events
    public SecureEvent teleportStartEvent { get; private set; } = new SecureEvent();
    /// <summary>
    /// Invoked once the actor is placed and rotated but before the region-loading wait, so
    /// teleporting is still true when it fires.
    /// </summary>
    public SecureEvent teleportEndEvent { get; private set; } = new SecureEvent();
    #endregion

    #region Properties
    /// <summary>
    /// Stays false during the optional delay and becomes true only after it; cleared once the
    /// colliders are restored.
    /// </summary>
    public bool teleporting { get; private set; }
    #endregion

    #region Instance Fields
    private Actor_Movement _movement;
    private Actor_DeathReset _deathReset;
    private Actor_Player _player;
    /// <summary>
    /// Non-null while a teleport coroutine runs, and it is what blocks overlapping teleports.
    /// </summary>
    private IEnumerator _teleportRoutine;
    #endregion

    #region Actor Behaviour Functions
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _movement = GetBehaviour<Actor_Movement>();
        _deathReset = GetBehaviour<Actor_DeathReset>();
        _player = GetBehaviour<Actor_Player>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);

        // The beacon is unparented so its world pose can be set independently of the actor, which
        // is why TerminateBehaviour destroys it explicitly.
        _teleportBeacon.parent = null;

        GlobalReferences.instance.teleportPlayerToPositionEvent.AddListener(TeleportToPositionReceived);
        GlobalReferences.instance.teleportPlayerToObjectEvent.AddListener(TeleportToObjectReceived);
    }

    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if (_teleportBeacon != null)
        {
            GameObject.Destroy(_teleportBeacon.gameObject);
        }
    }
    #endregion

    #region Public Functions
    private void TeleportToPositionReceived(GameEventInfo gameEventInfo)
    {
        // A null object skips the teleport, but any other non-PositionData type would make this
        // cast throw.
        PositionData positionData = (PositionData)gameEventInfo.GetObject("Position");
        if (positionData != null)
        {
            PerformTeleport(positionData.position, positionData.angle, false);
        }
    }
    private void TeleportToObjectReceived(GameEventInfo gameEventInfo)
    {
        GameObject teleportLocation = null;

        // Only a GameObject or Transform is accepted; anything else leaves teleportLocation null
        // and nothing happens. Only the target's yaw is used.
        if (gameEventInfo.GetObject("PositionObject") is GameObject)
        {
            teleportLocation = (GameObject)gameEventInfo.GetObject("PositionObject");
        }
        else if (gameEventInfo.GetObject("PositionObject") is Transform)
        {
            teleportLocation = ((Transform)gameEventInfo.GetObject("PositionObject")).gameObject;
        }

        if (teleportLocation != null)
        {
            PerformTeleport(teleportLocation.transform.position, teleportLocation.transform.eulerAngles.y, false);
        }
    }

    /// <summary>
    /// Keeps the actor's current facing, and moves this actor only.
    /// </summary>
    public void Teleport(Vector3 position)
    {
        // useEvent is false, so only this actor moves, with no delay.
        Teleport(position, actor.transform.eulerAngles.y, false);
    }

    public void Teleport(Vector3 position, float angle, bool useEvent = true, bool useDelay = false)
    {
        // The event path ignores useDelay, because listeners call PerformTeleport with no delay.
        if (useEvent)
        {
            _teleportBeacon.position = position;
            _teleportBeacon.rotation = Quaternion.Euler(0, angle, 0);

            GameEventTrigger gameEventTrigger = new GameEventTrigger()
            {
                gameEventData = GlobalReferences.instance.teleportPlayerToObjectEvent,
                objects = new System.Collections.Generic.List<GameEventTrigger.ObjectIDPair>
                {
                    new GameEventTrigger.ObjectIDPair {id = "PositionObject", value = _teleportBeacon.gameObject }
                }
            };
            gameEventTrigger.Trigger(true);
        }
        else
        {
            PerformTeleport(position, angle, useDelay);
        }
    }
    #endregion

    #region Private Functions
    void PerformTeleport(Vector3 position, float angle, bool useDelay)
    {
        // Requests that arrive while a teleport runs are dropped, not queued.
        if (_teleportRoutine == null)
        {
            _teleportRoutine = TeleportRoutine(position, angle, useDelay);
            StartCoroutine(_teleportRoutine);
        }
    }

    IEnumerator TeleportRoutine(Vector3 position, float angle, bool useDelay)
    {
        if (useDelay)
        {
            yield return new WaitForSeconds(.1f);
        }

        teleporting = true;

        // Non-lead players are shifted along the direction derived from the angle. The shifted
        // position is also what is saved as the safe position and passed to the water buffer.
        if (_player != null
            && !_player.isLeadPlayer)
        {
            position += ExtensionFunctions.AngleToVector3Direction(angle);
        }
        if (_deathReset != null)
        {
            _deathReset.SetLastSafePos(position);
        }

        teleportStartEvent.Invoke();

        // The controller stays off from before the transform write until regions have loaded.
        _movement.customCharacterController.DisableColliders();
        _movement.customCharacterController.DisableSnapToGround();
        _movement.customCharacterController.enabled = false;

        actor.transform.position = position;

        // The rigidbody is moved as well so that its position matches the transform.
        _movement.customCharacterController.GetComponent<Rigidbody>().MovePosition(position);

        // Holds the actor in place during the loading wait and is destroyed just before physics is
        // restored.
        var gravityFreeze = new GravityFreeze("Teleport");
        _movement.gravityFreezeGroup.AddGravityFreeze(gravityFreeze);
        _movement.AlignInputYaw(angle);
        actor.transform.rotation = Quaternion.Euler(0, angle, 0);
        // The camera is reset only when its object is active.
        if (_cameraBehaviour != null && _cameraBehaviour.gameObject.activeSelf)
        {
            actor.transform.rotation = Quaternion.Euler(0, angle, 0);
            _cameraBehaviour.ResetCameraRotation(false);
        }

        teleportEndEvent.Invoke();

        // Wait for proper region loading.
        yield return null;
        // Waits one frame, then until no region is loading, then one more frame. If loading never
        // empties, the routine never completes and every later teleport is dropped.
        yield return new WaitWhile(() => RegionLoading.RegionLoading.regionsCurrentlyLoading.Count > 0);
        yield return null;

        if (GetBehaviour<Actor_Water>())
        {
            GetBehaviour<Actor_Water>().FillBuffer(position);
        }

        gravityFreeze.Destroy();

        _movement.customCharacterController.enabled = true;
        _movement.customCharacterController.EnableColliders();
        _movement.customCharacterController.EnableSnapToGround();

        teleporting = false;

        // Clearing the routine lets the next teleport start.
        _teleportRoutine = null;
    }
    #endregion
}
