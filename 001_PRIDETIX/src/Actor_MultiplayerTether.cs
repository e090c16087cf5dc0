/*
 * Keeps a non-lead player near the first player in the players list by measuring the horizontal
 * distance to that player each frame. Within the warning radius nothing shows, and between the two
 * radii a waypoint marks the first player's position. Beyond the teleport radius, a coroutine
 * freezes this actor, fades the screen, teleports it beside the first player and unfreezes it. The
 * waypoint is removed whenever these checks do not apply, including mid-teleport, and when the
 * behaviour terminates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Actor_MultiplayerTether : ActorBehaviour
{
    public enum DistanceState
    {
        Normal, Warning, TooFar
    }

    [SerializeField] private float _warningRadius;
    [SerializeField] private float _teleportRadius;
    [SerializeField] private Sprite _benSprite;
    [SerializeField] private Sprite _benArrow;

    public DistanceState distanceState { get; private set; }
    public SecureEvent tetherEvent { get; private set; } = new SecureEvent();

    private Actor_Player _player;
    private Actor_Teleport _teleport;
    private Actor_Movement _movement;
    private Waypoint _waypoint;
    private MovementSource _movementSource;
    private GravityFreeze _gravityFreeze;
    /// <summary>
    /// Non-null only while a tether teleport is running, which stops a second one from starting.
    /// </summary>
    private IEnumerator _teleportRoutine;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _player = GetBehaviour<Actor_Player>();
        _teleport = GetBehaviour<Actor_Teleport>();
        _movement = GetBehaviour<Actor_Movement>();
    }
    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Only non-lead players in a session of more than one player are tethered, and nothing is
        // measured while a teleport is in progress.
        if (_player != null && !_player.isLeadPlayer && Actor_Player.players.Count > 1 && _teleport != null && !_teleport.teleporting)
        {
            distanceState = GetDistanceState();

            if (distanceState == DistanceState.Normal)
            {
                if (_waypoint != null)
                {
                    // Back within the warning radius, the marker is dropped.
                    Waypoints.RemoveWaypoint(_waypoint);
                    _waypoint = null;
                }
            }
            else if (distanceState == DistanceState.Warning)
            {
                // The waypoint is built once and afterwards only has its position refreshed each
                // frame.
                if (_waypoint == null)
                {
                    _waypoint = new Waypoint(Actor_Player.players[0].transform.position, _benSprite, _benArrow);
                    _waypoint.displayType = Waypoint.DisplayType.Player2;
                    _waypoint.overrideVertexGradient = new TMPro.VertexGradient();
                    _waypoint.overrideVertexGradient.bottomLeft = Color.white;
                    _waypoint.overrideVertexGradient.bottomRight = Color.white;
                    // The top corners use a colour halfway between grey and white, which gives the
                    // marker a light vertical gradient.
                    _waypoint.overrideVertexGradient.topLeft = Color.Lerp(Color.grey, Color.white, 0.5f);
                    _waypoint.overrideVertexGradient.topRight = Color.Lerp(Color.grey, Color.white, 0.5f);
                    Waypoints.AddWaypoint(_waypoint);
                }
                else
                    _waypoint.position = Actor_Player.players[0].transform.position;
            }
            else if (distanceState == DistanceState.TooFar)
            {
                if (_teleportRoutine == null)
                {
                    _teleportRoutine = TeleportRoutine();
                    StartCoroutine(_teleportRoutine);
                }
            }
        }
        else
        {
            if (_waypoint != null)
            {
                Waypoints.RemoveWaypoint(_waypoint);
                _waypoint = null;
            }
        }
    }
    public override void TerminateBehaviour()
    {
        base.TerminateBehaviour();

        if(_waypoint != null)
        {
            Waypoints.RemoveWaypoint(_waypoint);
            _waypoint = null;
        }
    }

    /// <summary>
    /// An override source at cutscene priority holds movement at zero and gravity is frozen, both
    /// created here and destroyed at the end. The screen fades out for 0.3 s and the teleport runs
    /// with no delay. The routine waits for it to finish, then fades back in for 0.3 s before
    /// releasing both. Clearing _teleportRoutine last is what allows the next tether teleport.
    /// </summary>
    private IEnumerator TeleportRoutine()
    {
        tetherEvent.Invoke();

        // Freeze player movement
        _movementSource = new MovementSource(Vector3.zero, null, MovementPriorityLevel.Cutscene, MovementSource.MotionType.Override, "Tether");
        _movement.movementGroup.AddMovementSource(_movementSource);
        _gravityFreeze = new GravityFreeze("Tether");
        _movement.gravityFreezeGroup.AddGravityFreeze(_gravityFreeze);
        GlobalReferences.instance.fadeToBlackFastP2Trigger.Trigger(true);
        yield return new WaitForSeconds(0.3f);

        _teleport.Teleport(FindSafeTeleportPosition(), 0f, false, false);
        yield return new WaitWhile(() => { return _teleport.teleporting; });
        GlobalReferences.instance.fadeFromBlackFastP2Trigger.Trigger(true);
        yield return new WaitForSeconds(0.3f);

        // Remove movement freeze
        _movementSource.Destroy();
        _movementSource = null;
        _gravityFreeze.Destroy();
        _gravityFreeze = null;
        _teleportRoutine = null;
    }
    private DistanceState GetDistanceState()
    {
        // The distance ignores height, so standing on a ledge above or below the first player does
        // not count.
        float distance = Vector2.Distance(actor.transform.position.XZ(), Actor_Player.players[0].transform.position.XZ());

        // For example, with radii of 10 and 20, a distance of 15 gives Warning and a distance of
        // 20 gives TooFar.
        if (distance < _warningRadius)
            return DistanceState.Normal;
        else if (distance < _teleportRadius)
            return DistanceState.Warning;
        else
            return DistanceState.TooFar;
    }
    /// <summary>
    /// Sweeps a box from one unit above the first player for two units to its right, left, back and
    /// front, in that order, against the Ground layer only. It returns the spot 1.5 units out in
    /// the first clear direction.
    /// </summary>
    private Vector3 FindSafeTeleportPosition()
    {
        Transform player1Transform = Actor_Player.players[0].transform;

        if (!Physics.BoxCast(player1Transform.position + Vector3.up, new Vector3(0.5f, 0.75f, 0.1f), player1Transform.right, Quaternion.Euler(0f, player1Transform.eulerAngles.y + 90f, 0f), 2f, 1 << LayerMask.NameToLayer("Ground")))
            return player1Transform.position + (player1Transform.right * 1.5f);
        else if (!Physics.BoxCast(player1Transform.position + Vector3.up, new Vector3(0.5f, 0.75f, 0.1f), -player1Transform.right, Quaternion.Euler(0f, player1Transform.eulerAngles.y - 90f, 0f), 2f, 1 << LayerMask.NameToLayer("Ground")))
            return player1Transform.position - (player1Transform.right * 1.5f);
        else if (!Physics.BoxCast(player1Transform.position + Vector3.up, new Vector3(0.5f, 0.75f, 0.1f), -player1Transform.forward, Quaternion.Euler(0f, player1Transform.eulerAngles.y + 180f, 0f), 2f, 1 << LayerMask.NameToLayer("Ground")))
            return player1Transform.position - (player1Transform.forward * 1.5f);
        else if (!Physics.BoxCast(player1Transform.position + Vector3.up, new Vector3(0.5f, 0.75f, 0.1f), player1Transform.forward, Quaternion.Euler(0f, player1Transform.eulerAngles.y, 0f), 2f, 1 << LayerMask.NameToLayer("Ground")))
            return player1Transform.position + (player1Transform.forward * 1.5f);
        else
            return player1Transform.position + (Vector3.up * 3f); // any other case, teleport up above them so the player will have some time to figure out where to set Ben down
    }
}
