using UnityEngine.EventSystems;

/// <summary>
/// Custom event-system message interface.
/// </summary>
public interface IEventTest : IEventSystemHandler
{
    void Message1(string s);
    void Message2(string s);
}
