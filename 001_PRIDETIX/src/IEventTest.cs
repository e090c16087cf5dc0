using UnityEngine.EventSystems;

/// <summary>
/// Custom event-system message interface.
/// Deriving from IEventSystemHandler lets ExecuteEvents target this interface on a GameObject.
/// </summary>
public interface IEventTest : IEventSystemHandler
{
    void Message1(string s);
    void Message2(string s);
}
