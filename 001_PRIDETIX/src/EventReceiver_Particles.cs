/*
 * Plays the ParticleSystem on the GameObject passed as "ParticleSystem" whenever the global
 * playParticlesEvent fires. The subscription is made statically at runtime load.
 */
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class EventReceiver_Particles
{
	[RuntimeInitializeOnLoadMethod]
	static void Initialize()
	{
		ScriptableObjectSingleton<GlobalReferences>.instance.playParticlesEvent.AddListener(PlayParticlesReceived);
	}

	private static void PlayParticlesReceived(GameEventInfo gameEventInfo)
	{
		GameObject targetObject = (GameObject)gameEventInfo.GetObject("ParticleSystem");
		ParticleSystem particles = targetObject.GetComponent<ParticleSystem>();
		// Objects without a ParticleSystem are ignored.
		if (particles != null)
		{
			particles.Play();
		}
	}
}
