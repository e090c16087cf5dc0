/// <summary>
/// Triggers controller rumble through Rumple.PerformRumple for the device index of the actor's
/// input, and does nothing when the actor has no Actor_Input.
/// </summary>
public class Actor_Rumple : ActorBehaviour
{
    private Actor_Input _input;

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);
        _input = newActor.GetBehaviour<Actor_Input>();
    }

    public void PerformRumple(float power)
    {
        if (_input != null)
        {
            Rumple.PerformRumple(_input.inputSystem_Character.deviceIndexPair.index , power);
        }
    }
}
