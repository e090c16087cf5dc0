using PRIDETIX.Common.GameEvents;

/// <summary>
/// Receives the pause channel (raised by the pause and unpause triggers): its "Paused" bool sets
/// paused, and time is frozen while paused.
/// </summary>
public class PauseReceiver : GameEventReceiver
{
    public static bool paused { get; private set; }

    private static GameTimeFreeze _pauseFreeze;

    protected override void ReceiveEvent(GameEventInfo info)
    {
        base.ReceiveEvent(info);

        paused = info.GetBool("Paused");
        if (paused && _pauseFreeze == null)
        {
            _pauseFreeze = new GameTimeFreeze("Pause");
            GameTime.AddTimeFreeze(_pauseFreeze);
        }
        else if (!paused && _pauseFreeze != null)
        {
            _pauseFreeze.Destroy();
            _pauseFreeze = null;
        }
    }
}
