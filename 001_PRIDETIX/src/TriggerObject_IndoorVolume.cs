/// <summary>
/// Marks an actor as indoors while it is inside.
/// </summary>
public class TriggerObject_IndoorVolume : TriggerObject
{
    /// <summary>
    /// The base call raises triggerEvent before this volume is handed to the actor's Actor_Indoors;
    /// actors without that behaviour are left as they are.
    /// </summary>
    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        Actor_Indoors indoors = actor.GetBehaviour<Actor_Indoors>();
        if (indoors != null)
            indoors.AddIndoorsVolume(this);
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);
        // Mirrors entry: the same volume is taken back out of the actor's Actor_Indoors.
        Actor_Indoors indoors = actor.GetBehaviour<Actor_Indoors>();
        if (indoors != null)
            indoors.RemoveIndoorsVolume(this);
    }
}
