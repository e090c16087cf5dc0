/*
 * Each method logs one fixed word; DeleteMe_EventTest registers these as event listeners.
 */
using UnityEngine;

public class DeleteMe_EventTest2 : MonoBehaviour
{
    public void PrintPoop() {
        Debug.Log("Poop");
    }

    public void PrintFart() {
        Debug.Log("Fart");
    }

    public void PrintButt() {
        Debug.Log("Butt");
    }
}
