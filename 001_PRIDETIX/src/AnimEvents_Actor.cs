/*
 * Turns animation callbacks into typed events: footstep calls become walk or run events carrying a
 * Foot, and the pole-launch and scooter-push calls are forwarded as plain events. Actor_Water
 * listens to the footstep events to play splashes.
 */
using PRIDETIX.Common.Utility;
using UnityEngine;

public class FootEvent : SecureEvent<Foot> { }

public class AnimEvents_Actor : MonoBehaviour
{
	public FootEvent walkStepEvent { get; private set; } = new FootEvent();
	public FootEvent runStepEvent { get; private set; } = new FootEvent();
	public SecureEvent rathSwingPoleLaunchEvent { get; private set; } = new SecureEvent();
	public SecureEvent scooterPushEvent { get; private set; } = new SecureEvent();

	/// <summary>
	/// Only the exact lowercase names "left" and "right" raise an event; any other string is
	/// ignored.
	/// </summary>
	public void WalkStep(string footName)
	{
		if (footName == "left")
		{
			walkStepEvent.Invoke(Foot.Left);
		}
		else if (footName == "right")
		{
			walkStepEvent.Invoke(Foot.Right);
		}
	}

	public void RunStep(string footName)
	{
		if (footName == "left")
		{
			runStepEvent.Invoke(Foot.Left);
		}
		else if (footName == "right")
		{
			runStepEvent.Invoke(Foot.Right);
		}
	}

	public void Land()
	{
	}

	public void Hit()
	{
	}




	public void RathSwingPoleLaunch()
	{
		rathSwingPoleLaunchEvent.Invoke();
	}





	public void ScooterPush()
	{
		scooterPushEvent.Invoke();
	}
}
