/// <summary>
/// Declaration order sets each level's value; ButtonPromptGroup shows the highest level first.
/// </summary>
public enum ButtonPromptPriorityLevel
{
    Interaction,
    FireShoot,
    HeavyPickUp,
    PushPull,
    Overloading,
    Smashing,
    FreeRunning,
    GrindRail,
    Grapple
}
