/*
 * Grab state that Decibel_PushCart reads; each setter also clears the other flag, so pushing and
 * pulling are never both true.
 */
using UnityEngine;

public class Decibel_PushCartEdge : MonoBehaviour
{
    public bool pushing { get; private set; }
    public bool pulling { get; private set; }

    public void StartPushing()
    {
        pushing = true;
        pulling = false;
    }

    public void StopPushingAndPulling()
    {
        pushing = false;
        pulling = false;
    }

    public void StartPulling()
    {
        pulling = true;
        pushing = false;
    }

    public bool CanBeGrabbed()
    {
        // Anything on the Ground layer within 0.25 units of the edge prevents grabbing.
        if (Physics.CheckSphere(transform.position, 0.25f, 1 << LayerMask.NameToLayer("Ground")))
        {
            // something in the way
            return false;
        }

        return true;
    }
}
