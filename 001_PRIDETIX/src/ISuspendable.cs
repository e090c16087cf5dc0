/// <summary>
/// A pair of calls to pause an object and later resume it.
/// </summary>
public interface ISuspendable
{
    void Suspend();
    void Resume();
}
