/*
 * Static counterpart to TEST_InstanceValue: after the first scene loads, it creates a shared
 * TEST_MyCoolClass and subscribes to it. TriggerEvent logs the message, and the field is null
 * before that load.
 */
using UnityEngine;

public class TEST_StaticValue
{
	private static TEST_MyCoolClass _classTest = null;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	private static void Initialize()
	{
		_classTest = new TEST_MyCoolClass();
		_classTest.stringEvent.AddListener(EventReceived);
	}

	private static void EventReceived(string msg)
	{
		Debug.Log("Message received on static value: " + msg);
	}

	public static void TriggerEvent()
	{
		_classTest.stringEvent.Invoke("This is a message from static value class");
	}
}
