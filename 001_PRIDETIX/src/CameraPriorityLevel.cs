/// <summary>
/// Ranks camera sources; declaration order sets the value, so the player's free camera is lowest
/// and a later member wins over an earlier one.
/// </summary>
public enum CameraPriorityLevel
{
    FreeRoam,
    CameraZone,
    FreeRunning,
    Grinding,
    FireShoot,
    Overloading,
    Smashing
}
