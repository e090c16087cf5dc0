/*
 * Decides each frame whether the actor stands on safe ground. The actor must be grounded and
 * outside every registered unsafe dry land zone. All five downward rays must hit the Ground layer,
 * and at least one hit must be flatter than 70 degrees. Zones register and remove themselves
 * through the public methods, and entries that have become null are pruned before each check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Actor_SafeGroundDetection : ActorBehaviour
{
    //Unity References
    private List<UnsafeDryLandZone> _unsafeDryLandZones = new List<UnsafeDryLandZone>(); //Stores unsafe dry land zones that the player is in
    private List<Vector3> _raycastPoints = new List<Vector3>();

    // Actor References
    private Actor_Movement _movement;
    public bool onSafeGround { get; private set; }
    public bool inUnsafeDryLand
    {
        get
        {
            return _unsafeDryLandZones.Count > 0;
        }
    }

    public override void AssignActorReferences (Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _movement = GetBehaviour<Actor_Movement>();
    }

    public override void InitializeBehaviour(Actor newActor)
    {
        base.InitializeBehaviour(newActor);
        // Five slots, matching the centre point and four offsets filled each frame in
        // UpdateBehaviour.
        for(int i = 0; i < 5; i++)
        {
            _raycastPoints.Add(Vector3.zero);
        }
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        CleanUnsafeDryLandZones();

        // Starts true, and each failed check clears it. A missing Actor_Movement skips the
        // grounded check.
        onSafeGround = true;

        if (_movement != null)
        {
            if (!_movement.IsGrounded())
            {
                onSafeGround = false;
                return;
            }
        }

        if (inUnsafeDryLand)
        {
            // No early return here. The ray checks still run but can only leave the result false.
            onSafeGround = false;
        }

        // Points form a cross 0.5 units out along world axes, so they don't rotate with the actor.
        // They start 1 unit up, so the 1.5 ray reaches 0.5 below the feet.
        _raycastPoints[0] = this.transform.position + Vector3.up;
        _raycastPoints[1] = this.transform.position + Vector3.up + Vector3.forward * 0.5f;
        _raycastPoints[2] = this.transform.position + Vector3.up + Vector3.back * 0.5f;
        _raycastPoints[3] = this.transform.position + Vector3.up + Vector3.left * 0.5f;
        _raycastPoints[4] = this.transform.position + Vector3.up + Vector3.right * 0.5f;


        bool normalSafe = false;
        foreach (Vector3 raycastPoint in _raycastPoints)
        {
            
            RaycastHit hitInfo;
            if (Physics.Raycast(raycastPoint, Vector3.down, out hitInfo, 1.5f, 1 << LayerMask.NameToLayer("Ground")))
            {
                // A single flat enough hit is enough for the slope test. Any point with no hit at
                // all fails the whole check, for example when one side hangs over a ledge.
                if (Vector3.Angle(hitInfo.normal, Vector3.up) < 70.0f)
                {
                    normalSafe = true;
                }
            }
            else
            {
                onSafeGround = false;
                return;
            }
        }

        if (normalSafe == false)
        {
            onSafeGround = false;
            return;
        }
    }

    //Registers to player safe detection
    public void RegisterUnsafeDryLandZone(UnsafeDryLandZone unsafeDryLandZone)
    {
        // The Contains check keeps each zone in the list once, so one removal clears it.
        if (!_unsafeDryLandZones.Contains(unsafeDryLandZone))
        {
            _unsafeDryLandZones.Add(unsafeDryLandZone);
        }
    }

    //Remove to player safe detection
    public void RemoveUnsafeDryLandZone(UnsafeDryLandZone unsafeDryLandZone)
    {
        if (_unsafeDryLandZones.Contains(unsafeDryLandZone))
        {
            _unsafeDryLandZones.Remove(unsafeDryLandZone);
        }
    }

    //Removes destroyed unsafe dry land zones from the list
    private void CleanUnsafeDryLandZones()
    {
        // Iterates backward so RemoveAt doesn't shift unvisited entries and skip one.
        for (int i = _unsafeDryLandZones.Count - 1; i >= 0; i--)
        {
            if (_unsafeDryLandZones[i] == null)
            {
                _unsafeDryLandZones.RemoveAt(i);
            }
        }
    }
}
