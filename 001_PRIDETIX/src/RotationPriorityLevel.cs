/// <summary>
/// Sources that can take control of rotation. Members get implicit integers from UserInput at 0 to
/// DebugFly, so inserting or reordering a member changes every later value.
/// </summary>
public enum RotationPriorityLevel
{
    UserInput,
    SuperSpeed,
    Scooter,
    SpeedBoost,
    Attacking,
    Targeting,
    Overloading,
    Smashing,
    CrystalShoot,
    FireShoot,
    GetHit,
    Dodge,
    FlameBoost,
    Sliding,
    RailGrind,
    LedgeGrab,
    FreeRunning,
    PushPull,
    Sniff,
    Roar,
    CrystalShield,
    Interaction,
    Grapple,
    HeavyPickUp,
    DanceTrance,
    Boogieing,
    Dead,
    Conversation,
    Cutscene,
    DebugFly
}
