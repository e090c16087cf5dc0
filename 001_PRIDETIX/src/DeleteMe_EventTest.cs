/*
 * Exercises SecureEvent with several listeners. Start registers instance methods of three
 * serialized testers, two of them PrintFart, plus a static method. Each Update invokes the event
 * and then logs an empty line, which separates one frame's output from the next.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class DeleteMe_EventTest : MonoBehaviour
{
    public SecureEvent testEvent { get; private set; } = new SecureEvent();

    [SerializeField] private DeleteMe_EventTest2 _tester1;
    [SerializeField] private DeleteMe_EventTest2 _tester2;
    [SerializeField] private DeleteMe_EventTest2 _tester3;

    private void Start() {
        testEvent.AddListener(_tester1.PrintPoop);
        testEvent.AddListener(_tester2.PrintFart);
        testEvent.AddListener(_tester3.PrintFart);

        testEvent.AddListener(DeleteMeTestTest.PrintBooty);

    }

    private void Update() {
        testEvent.Invoke();

        Debug.Log("");
    }
}
