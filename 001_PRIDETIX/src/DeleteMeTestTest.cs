/*
 * Holds a static method that logs a fixed word; DeleteMe_EventTest registers it as a static
 * listener.
 */
using UnityEngine;

public class DeleteMeTestTest
{
    public static void PrintBooty() {
        Debug.Log("Booty");
    }
}
