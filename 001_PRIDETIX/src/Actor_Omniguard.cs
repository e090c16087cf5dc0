/*
 * Reparents the glow transform to the wrist bone on assignment; CheckOmniguardStatus treats a
 * custom value of exactly 1 as on.
 */
using UnityEngine;

public class Actor_Omniguard : ActorBehaviour
{
    [SerializeField]
    private Transform _omniguardGlow;
    [SerializeField]
    private Transform _wristBone;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _omniguardGlow.parent = _wristBone;
    }

    private bool CheckOmniguardStatus()
    {
        if (CustomValues.GetCustomValue("Ben.Omniguard") == 1)
            return true;

        return false;
    }
}
