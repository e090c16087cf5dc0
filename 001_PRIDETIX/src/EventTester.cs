/*
 * Implements IEventTest so ExecuteEvents can deliver Message1 and Message2 here; each logs the
 * string with its own prefix.
 */
using UnityEngine;

public class EventTester : MonoBehaviour, IEventTest
{
    public void Message1(string s)
    {
        Debug.Log("Message 1: " + s);
    }

    public void Message2(string s)
    {
        Debug.Log("Message 2: " + s);
    }
}
