/*
 * Plays Shockrock sound events for grappling and overloading. Grapple events and overload hits or
 * completion each fire a one-shot event. The update keeps one looping overload instance alive
 * exactly while the inherited overload behaviour reports overloading; the loop follows the game
 * object's position and is stopped with a fade when the overload ends or the behaviour terminates.
 */
using FMODUnity;
using UnityEngine;

public class Actor_Sound_Shockrock : Actor_Sound
{
	[FMODUnity.EventRef]
	[Header("Grapple Hook")]
	[SerializeField]
	private string _acquireTargetEvent;

	[FMODUnity.EventRef]
	[SerializeField]
	private string _shootGrappleEvent;

	[FMODUnity.EventRef]
	[SerializeField]
	private string _grappleLatchOnAndPullEvent;

	[FMODUnity.EventRef]
	[Header("Overload")]
	[SerializeField]
	private string _overloadLoopEvent;

	[FMODUnity.EventRef]
	[SerializeField]
	private string _overloadEvent;

	[FMODUnity.EventRef]
	[SerializeField]
	private string _overloadHitEvent;

	private FMOD.Studio.EventInstance _overloadLoopInstance;

	/// <summary>
	/// Guards the loop instance, so only one is created and it is stopped and released once.
	/// </summary>
	private bool _overloadLoopPlaying;

	public override void AssignActorReferences(Actor newActor)
	{
		base.AssignActorReferences(newActor);
		if (_grapple != null)
		{
			_grapple.shootGrappleEvent.AddListener(ShootGrappleReceived);
			_grapple.newGrappleTargetEvent.AddListener(NewGrappleTargetReceived);
			_grapple.grappleLatchOnAndPullEvent.AddListener(GrappleLatchOnAndPullReceived);
		}
		if (_overload != null)
		{
			_overload.overloadOverloadEvent.AddListener(OverloadReceived);
			_overload.overloadHitEvent.AddListener(delegate
			{
				PlayFMODEventOneShot(_overloadHitEvent);
			});
		}
	}

	public override void UpdateBehaviour()
	{
		base.UpdateBehaviour();
		UpdateOverload();
	}

	private void ShootGrappleReceived(GrapplingPoint grapplingPoint)
	{
		PlayFMODEventOneShot(_shootGrappleEvent);
	}

	private void NewGrappleTargetReceived(GrapplingPoint grapplingPoint)
	{
		PlayFMODEventOneShot(_acquireTargetEvent);
	}

	private void GrappleLatchOnAndPullReceived()
	{
		PlayFMODEventOneShot(_grappleLatchOnAndPullEvent);
	}

	private void OverloadReceived()
	{
		PlayFMODEventOneShot(_overloadEvent);
	}

	private void UpdateOverload()
	{
		// An empty loop event path turns the loop off entirely.
		if (_overload != null && !string.IsNullOrEmpty(_overloadLoopEvent))
		{
			if (_overload.overloading)
			{
				if (!_overloadLoopPlaying)
				{
					_overloadLoopPlaying = true;
					_overloadLoopInstance = RuntimeManager.CreateInstance(_overloadLoopEvent);
					_overloadLoopInstance.start();
				}
			}
			else if (_overloadLoopPlaying)
			{
				_overloadLoopPlaying = false;
				// Stops with a fade-out, then releases so FMOD frees the instance once it
				// finishes.
				_overloadLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				_overloadLoopInstance.release();
			}
			if (_overloadLoopPlaying)
			{
				// Updated every frame so the 3D sound follows the actor.
				_overloadLoopInstance.set3DAttributes(RuntimeUtils.To3DAttributes(base.gameObject));
			}
		}
	}

	public override void TerminateBehaviour()
	{
		base.TerminateBehaviour();
		// Ends a loop left running at termination, matching the stop path in UpdateOverload.
		if (_overloadLoopPlaying)
		{
			_overloadLoopPlaying = false;
			_overloadLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			_overloadLoopInstance.release();
		}
	}
}
