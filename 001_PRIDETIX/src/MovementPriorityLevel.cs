/// <summary>
/// Sources that can take control of movement. Members get implicit integers from Gravity at 0 to
/// DebugFly, so inserting or reordering a member changes the value of every later one.
/// </summary>
public enum MovementPriorityLevel
{
    Gravity,
    UserInput,
    SuperSpeed,
    SpeedBoost,
    Scooter,
    AttackMotion,
    Overloading,
    Smashing,
    CrystalShoot,
    FireShoot,
    GetHit,
    Dodge,
    FlameBoost,
    Sliding,
    Wind,
    RailGrind,
    LedgeGrab,
    FreeRunning,
    PushPull,
    Sniff,
    Roar,
    CrystalShield,
    Interaction,
    Grapple,
    GroundSlam,
    HeavyPickUp,
    DanceTrance,
    Boogieing,
    Dead,
    MovingPlatform,
    Conversation,
    Cutscene,
    DebugFly
}
