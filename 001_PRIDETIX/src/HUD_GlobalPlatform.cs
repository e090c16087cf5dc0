using UnityEngine;
using UnityEngine.SceneManagement;
using PRIDETIX.Common.Platform;

/// <summary>
/// This doesnt quite belong here, but it was the easiest way to implement platform functions that require a mono behaviour lifetime instantiation
/// without some premade class extending MonoBehaviour already ticking along anyway.
/// </summary>
public class HUD_GlobalPlatform : MonoBehaviour
{
	[SerializeField] private GameObject _actorPrefab = null;
	Actor _actor = null;

	/// <summary>
	/// Quick reference to the platform's player actor (can create stuff with this)
	/// </summary>
	public Actor actor
	{
		get { return _actor; }
	}


	private void Awake()
	{
		// A fresh root holds this object and the platform actor, so both move into the Master
		// scene together.
		GameObject suspension = new GameObject("Platform_Suspension");

		transform.SetParent(suspension.transform);

		var newActor = Instantiate(_actorPrefab);
		newActor.transform.SetParent(suspension.transform);
		_actor = newActor.GetComponent<Actor>();
		_actor.InitializeActor();

		// MoveGameObjectToScene only accepts root objects, which is why everything is parented
		// under the new root first. A scene named "Master" must be loaded at this point.
		SceneManager.MoveGameObjectToScene(suspension, SceneManager.GetSceneByName("Master"));
	}


    //Debugging functions
    [ContextMenu("Suspend")]
    private void Test_Suspend()
    {
        // Run from the component's inspector context menu to simulate a platform suspend.
        Platform.suspension.SuspendTest();
    }


    //Debugging functions
    [ContextMenu("Resume")]
    private void Test_Resume()
    {
        Platform.suspension.ResumeTest();
    }


    //Debugging functions
    [ContextMenu("User Changed")]
    private void Test_Userchanged()
    {
        Platform.userEngagement.Test_ReturnToMainMenu();
    }


}
