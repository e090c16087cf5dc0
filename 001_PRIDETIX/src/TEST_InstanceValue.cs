/*
 * Creates its own TEST_MyCoolClass in Start and listens to its event; TriggerEvent logs a message
 * and needs Start to have run first.
 */
using UnityEngine;

public class TEST_InstanceValue : MonoBehaviour
{
	private TEST_MyCoolClass _classTest = null;

	private void Start ()
    {
		_classTest = new TEST_MyCoolClass();
		_classTest.stringEvent.AddListener(EventReceived);
    }

	private void EventReceived(string msg)
	{
		Debug.Log("Message received on instance value: " + msg);
	}

	public void TriggerEvent()
	{
		_classTest.stringEvent.Invoke("This is a message from instance value class");
	}
}
